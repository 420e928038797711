// Stand-in for the game server (not rebuilt): Tongits tables with two bots seated, and the hands
// played on them. Every answer is a table model in the format the client's model classes parse.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public class Meld
    {
        public int Mask;
        public List<string> Cards = new List<string>();
        public override string ToString() { return Mask + "-" + string.Join("'", Cards); }
    }

    public class Seat
    {
        public Client Client;
        public Account Account;
        public string Name, Picture = string.Empty;
        public int Avatar, Status, Answer;
        public double Worth;
        public bool Anted;
        public List<string> Hand = new List<string>();
        public List<Meld> Melds = new List<Meld>();
        public bool Bot { get { return Account == null; } }
        public int Points { get { return Hand.Sum(c => Rules.Value(c)); } }
    }

    public enum Phase { Waiting, Ante, Play, Challenge, Result }

    /// <summary>The card rules the server checks: values, sets and runs.</summary>
    public static class Rules
    {
        public const string RANKS = "A23456789TJQK";
        public const string SUITS = "SHCD";
        public const int VISIBLE = 2, PLAYER_CARDS = 16, ONE_OF_A_KIND = 32, STRAIGHT_FLUSH = 64;

        public static int Rank(string card) { return RANKS.IndexOf(card[0]) + 1; }
        public static int Value(string card) { return Math.Min(Rank(card), 10); }

        public static bool IsSet(List<string> cards)
        {
            return cards.Count >= 3 && cards.All(c => c[0] == cards[0][0]);
        }

        public static bool IsRun(List<string> cards)
        {
            if (cards.Count < 3 || cards.Any(c => c[1] != cards[0][1])) return false;
            List<int> ranks = cards.Select(Rank).OrderBy(r => r).ToList();
            for (int i = 1; i < ranks.Count; i++) if (ranks[i] != ranks[i - 1] + 1) return false;
            return true;
        }

        public static bool IsMeld(List<string> cards) { return IsSet(cards) || IsRun(cards); }

        /// <summary>A meld of three in the hand, a set first, else a run; null when there is none.</summary>
        public static List<string> FindMeld(List<string> hand)
        {
            foreach (IGrouping<char, string> g in hand.GroupBy(c => c[0]))
                if (g.Count() >= 3) return g.Take(3).ToList();
            foreach (IGrouping<char, string> g in hand.GroupBy(c => c[1]))
            {
                List<string> s = g.OrderBy(Rank).ToList();
                for (int i = 0; i + 2 < s.Count; i++)
                    if (Rank(s[i + 1]) == Rank(s[i]) + 1 && Rank(s[i + 2]) == Rank(s[i]) + 2) return s.Skip(i).Take(3).ToList();
            }
            return null;
        }

        public static List<string> NewDeck(Random random)
        {
            List<string> deck = new List<string>();
            foreach (char r in RANKS) foreach (char s in SUITS) deck.Add("" + r + s);
            return deck.OrderBy(c => random.Next()).ToList();
        }

        public static List<string> Cards(string ids)
        {
            return ids.Split('\'').Where(c => c.Length == 2 && c != "__").ToList();
        }

        public static bool SameCards(IEnumerable<string> a, IEnumerable<string> b)
        {
            return a.OrderBy(c => c).SequenceEqual(b.OrderBy(c => c));
        }
    }

    public class Table
    {
        public const int RULE_WIN_HAND = 1, RULE_DRAW_CHALLENGE = 16, RULE_FOLD_CHALLENGE = 32, RULE_DECK_RUNS_OUT = 128;
        public const int WIN_DEFAULT = 0, WIN_DRAW = 1, WIN_DECK_RUNS_OUT = 2, WIN_TONGITS = 3;

        public int Id;
        public string Name, Level;
        public double Ante;
        public Seat[] Seats = new Seat[3];
        public List<Client> Watchers = new List<Client>();
        public List<string> Deck = new List<string>(), Dump = new List<string>();
        public int HandId, Turn = -1, Caller = -1;
        public Phase Phase;
        public bool Picked, AnteOver;
        public string LastMove = string.Empty, Connects = string.Empty, Result = string.Empty, Hitter = string.Empty;
        public double Pot;
        public DateTime TurnStart = DateTime.Now, DueAt = DateTime.MaxValue;

        public IEnumerable<Seat> Taken { get { return Seats.Where(s => s != null); } }
        public int SeatOf(Client c) { return Array.FindIndex(Seats, s => s != null && s.Client == c); }
        public IEnumerable<Client> Viewers { get { return Watchers.Concat(Taken.Where(s => s.Client != null).Select(s => s.Client)); } }

        public static string SeatCards(Seat s, bool reveal)
        {
            List<string> hands = s.Melds.Select(m => m.ToString()).ToList();
            if (s.Hand.Count > 0) hands.Add(Rules.PLAYER_CARDS + "-" + string.Join("'", reveal ? s.Hand : s.Hand.Select(c => "__")));
            return string.Join(":", hands);
        }

        /// <summary>The next moves offered at seat pos, as "pos|type|amount" joined by '`'.</summary>
        string NextMoves()
        {
            if (Turn < 0 || Seats[Turn] == null) return string.Empty;
            switch (Phase)
            {
                case Phase.Ante: return Turn + "|ante|" + Ante;
                case Phase.Challenge: return Turn + "|show|0";
                case Phase.Play:
                    if (Picked) return Turn + "|dump|0";
                    return Turn + "|pick|0" + (Seats[Turn].Melds.Count > 0 ? "`" + Turn + "|call-show|0" : string.Empty);
            }
            return string.Empty;
        }

        /// <summary>The table model as one viewer sees it: own cards in "hand", the others' face down until the result.</summary>
        public string Model(Client viewer)
        {
            int tp = SeatOf(viewer);
            bool playing = Phase != Phase.Waiting;
            bool reveal = Phase == Phase.Result;
            List<string> p = new List<string>
            {
                "id=" + Id, "name=" + Name, "type=1", "ts=" + (playing ? 1 : 0), "mx-pls=3", "mn-pls=2", "GD=1",
                "ante=" + Ante, "rml=0", "grid=" + HandId,
            };
            List<int> seated = Enumerable.Range(0, 3).Where(i => Seats[i] != null).ToList();
            if (seated.Count > 0)
            {
                p.Add("pl-dtls=" + string.Join("`", seated.Select(i => i + "|" + Seats[i].Worth + "|0|" + Seats[i].Name + "|" + Seats[i].Status + "|1|" + SeatCards(Seats[i], reveal) + "|" + Seats[i].Avatar)));
                p.Add("profile=" + string.Join("`", seated.Select(i => "1|" + i + "|" + Seats[i].Name + "|" + Seats[i].Picture + "|" + Seats[i].Name)));
            }
            p.Add("tp=" + tp);
            if (tp >= 0 && (Seats[tp].Hand.Count > 0 || Seats[tp].Melds.Count > 0)) p.Add("hand=" + SeatCards(Seats[tp], true));
            if (playing && Phase != Phase.Ante) p.Add("deck=__|" + Deck.Count);
            if (Dump.Count > 0) p.Add("dump=" + Dump.Last() + "|" + string.Join("'", Dump));
            p.Add("pots=main|" + Pot);
            p.Add("accPot=0|" + Hitter);
            if (LastMove != string.Empty) p.Add("l-mv=" + LastMove + (Connects != string.Empty ? "|" + Connects : string.Empty));
            string moves = NextMoves();
            if (moves != string.Empty) p.Add("n-mv=" + moves);
            p.Add("rt=" + (int)(DateTime.Now - TurnStart).TotalMilliseconds);
            if (AnteOver) p.Add("ante-over=yes");
            if (Result != string.Empty) p.Add(Result);
            return string.Join(",", p);
        }

        /// <summary>A row of the table list.</summary>
        public string Row()
        {
            return "id=" + Id + ",name=" + Name + ",ante=" + Ante + ",mx-pls=3,mn-pls=2,ts=" + (Phase != Phase.Waiting ? 1 : 0)
                + ",pl-dtls=" + string.Join("`", Enumerable.Range(0, 3).Where(i => Seats[i] != null).Select(i => i + "|" + Seats[i].Worth + "|0|" + Seats[i].Name + "|0|1||" + Seats[i].Avatar));
        }
    }
}

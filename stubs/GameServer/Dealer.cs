// Stand-in for the game server (not rebuilt): the table commands and the course of a hand. Bots
// ante, pick from the deck, lay a meld of three when they hold one, dump their highest card, call
// a draw when they hold an exposed meld and fold when challenged. A hand ends by tongits, by a
// draw or when the deck runs out; the lowest points win.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class Dealer
    {
        public const int CMD_TOURNY_LIST = 17, CMD_MORE_CHIPS = 29, CMD_CHAT = 16, CMD_QUICKPLAY = 219;
        public const int MV_ANTE = 17, MV_PICK = 5, MV_DUMP = 6, MV_DRAW = 38, MV_FIGHT = 25, MV_FOLD = 4, MV_LEAVE = 9, MV_SEAT = 10;
        public const int STATUS_BROKE = 8388608;
        public const double BOT_WORTH = 100000;
        static readonly string[] BOT_NAMES = { "Bot Ana", "Bot Ben", "Bot Cid", "Bot Dee", "Bot Eli", "Bot Fox" };

        readonly object sync = new object();
        readonly List<Table> tables = new List<Table>();
        readonly Random random = new Random();
        readonly Action<Client> sendBalance;
        public double Jackpot = 250000;
        public double BotSeconds = 0.8, TurnSeconds = 40, ResultSeconds = 8;
        /// <summary>The order of the next deal's cards when set (seat 0's twelve, seat 1's, seat 2's, then the deck), else shuffled.</summary>
        public List<string> NextDeck;

        public Dealer(Action<Client> sendBalance, int tablesPerLevel)
        {
            this.sendBalance = sendBalance;
            foreach (string level in new[] { "low", "medium", "high" })
                for (int i = 0; i < tablesPerLevel; i++) AddTable(level);
            new Thread(() => { while (true) { Thread.Sleep(100); Tick(); } }) { IsBackground = true }.Start();
        }

        public List<Table> Tables { get { lock (sync) return tables.ToList(); } }

        public static double AnteOf(string level) { return level == "high" ? 200 : level == "medium" ? 50 : 10; }

        public Table AddTable(string level)
        {
            lock (sync)
            {
                Table t = new Table { Id = tables.Count + 1, Level = level, Ante = AnteOf(level) };
                t.Name = char.ToUpper(level[0]) + level.Substring(1) + " Arena " + t.Id;
                for (int i = 1; i < 3; i++)
                    t.Seats[i] = new Seat { Name = BOT_NAMES[(t.Id * 2 + i) % BOT_NAMES.Length], Worth = BOT_WORTH, Avatar = 1 + (t.Id + i) % 6 };
                tables.Add(t);
                return t;
            }
        }

        static void Send(Client c, int cmd, int rst, string rest)
        {
            c.Send("cmd=" + cmd + ";rst=" + rst + ";csid=" + c.Session + (rest != string.Empty ? ";" + rest : string.Empty));
        }

        void Broadcast(Table t)
        {
            foreach (Client c in t.Viewers.ToList()) Send(c, ConstantUtils.CMD_PAYOUT, ConstantUtils.CMDRST_OK, "gm=" + t.Model(c));
            t.AnteOver = false;
        }

        public void List(Client c, int cmd)
        {
            lock (sync)
                Send(c, cmd, ConstantUtils.CMDRST_OK, "games=" + (cmd == ConstantUtils.CMD_TABLE_LIST_CASINO ? string.Join("~", tables.Select(t => t.Row())) : string.Empty));
        }

        public void Watch(Client c, int tableId)
        {
            lock (sync)
            {
                Table t = tables.FirstOrDefault(x => x.Id == tableId);
                if (t == null)
                {
                    Send(c, ConstantUtils.CMD_JOIN_TABLE, ConstantUtils.CMDRST_FAILED, "gm=id=" + tableId);
                    return;
                }
                if (t.SeatOf(c) < 0 && !t.Watchers.Contains(c)) t.Watchers.Add(c);
                Send(c, ConstantUtils.CMD_JOIN_TABLE, ConstantUtils.CMDRST_OK, "gm=" + t.Model(c));
            }
        }

        /// <summary>A table of that level (1 low, 2 medium, 3 high) with a free seat, a new one when none has; answered as a watch.</summary>
        public void QuickPlay(Client c, string levelNumber)
        {
            string level = levelNumber == "3" ? "high" : levelNumber == "2" ? "medium" : "low";
            Table t;
            lock (sync) t = tables.FirstOrDefault(x => x.Level == level && x.Seats.Contains(null) && x.SeatOf(c) < 0 && !x.Watchers.Contains(c)) ?? AddTable(level);
            Watch(c, t.Id);
        }

        public void Chat(Client c, int tableId, string message)
        {
            lock (sync)
            {
                Table t = tables.FirstOrDefault(x => x.Id == tableId);
                if (t == null || c.Account == null) return;
                foreach (Client v in t.Viewers.ToList())
                    Send(v, ConstantUtils.CMD_JOIN_TABLE, ConstantUtils.CMDRST_OK, "gm=id=" + tableId + ";msg=type=chat,id=" + tableId + ",player=" + c.Account.Username + ",message=" + message);
            }
        }

        public void MoreChips(Client c, int tableId, double amount)
        {
            lock (sync)
            {
                Table t = tables.FirstOrDefault(x => x.Id == tableId);
                int pos = t == null ? -1 : t.SeatOf(c);
                if (pos < 0 || amount <= 0 || amount > c.Account.Balance)
                {
                    Send(c, (int)ServerCommands.RESP_CG_GAME, (int)ClientRespCodes.INSUFICIENT_BALANCE, "gm=id=" + tableId);
                    return;
                }
                c.Account.Balance -= amount;
                t.Seats[pos].Worth += amount;
                if (t.Seats[pos].Worth >= t.Ante) t.Seats[pos].Status = 0;
                sendBalance(c);
                if (t.Phase == Phase.Waiting) StartAnte(t);
                Broadcast(t);
            }
        }

        public void Move(Client c, int tableId, int moveId, int movePos, double amount, string details)
        {
            lock (sync)
            {
                Table t = tables.FirstOrDefault(x => x.Id == tableId);
                if (t == null) return;
                int pos = t.SeatOf(c);
                if (moveId == MV_LEAVE)
                {
                    Leave(t, c);
                    return;
                }
                if (moveId == MV_SEAT)
                {
                    Seat(t, c, movePos, amount);
                    return;
                }
                if (pos < 0 || pos != t.Turn) return;
                bool done = false;
                switch (moveId)
                {
                    case MV_ANTE: done = t.Phase == Phase.Ante && Ante(t); break;
                    case MV_PICK: done = t.Phase == Phase.Play && !t.Picked && Pick(t, details.StartsWith("dump-")); break;
                    case MV_DUMP: done = t.Phase == Phase.Play && t.Picked && Dump(t, details); break;
                    case MV_DRAW: done = t.Phase == Phase.Play && !t.Picked && t.Seats[pos].Melds.Count > 0 && Call(t); break;
                    case MV_FIGHT:
                    case MV_FOLD: done = t.Phase == Phase.Challenge && Answer(t, moveId == MV_FIGHT); break;
                }
                if (!done) Send(c, (int)ServerCommands.RESP_CG_GAME, ConstantUtils.CMDRST_FAILED, "gm=id=" + tableId);
                Broadcast(t);
            }
        }

        void Seat(Table t, Client c, int pos, double amount)
        {
            if (c.Account == null || pos < 0 || pos > 2 || t.Seats[pos] != null || t.SeatOf(c) >= 0) return;
            if (amount < t.Ante || amount > c.Account.Balance)
            {
                Send(c, (int)ServerCommands.RESP_CG_GAME, (int)ClientRespCodes.INSUFICIENT_BALANCE, "gm=id=" + t.Id);
                return;
            }
            c.Account.Balance -= amount;
            t.Watchers.Remove(c);
            t.Seats[pos] = new Seat { Client = c, Account = c.Account, Name = c.Account.Username, Worth = amount, Avatar = c.Account.Avatar, Picture = c.Account.Picture };
            t.LastMove = pos + "|" + c.Account.Username + "|join";
            t.Connects = string.Empty;
            sendBalance(c);
            if (t.Phase == Phase.Waiting && !t.Seats.Contains(null)) StartAnte(t);
            Broadcast(t);
        }

        /// <summary>Leaves a seat, its worth back to the balance, or stops watching; a hand in play ends with its antes back.</summary>
        public void Leave(Table t, Client c)
        {
            t.Watchers.Remove(c);
            int pos = t.SeatOf(c);
            if (pos < 0) return;
            Seat s = t.Seats[pos];
            if (t.Phase != Phase.Waiting && t.Phase != Phase.Result)
                foreach (Seat o in t.Taken.Where(o => o.Anted)) o.Worth += t.Ante;
            s.Account.Balance += s.Worth;
            t.Seats[pos] = null;
            sendBalance(c);
            Clear(t);
            t.Phase = Phase.Waiting;
            t.LastMove = pos + "|" + s.Name + "|leave";
            Broadcast(t);
            t.LastMove = string.Empty;
        }

        public void LeaveAll(Client c)
        {
            lock (sync)
                foreach (Table t in tables.Where(x => x.Viewers.Contains(c)).ToList()) Leave(t, c);
        }

        static void Clear(Table t)
        {
            foreach (Seat s in t.Taken)
            {
                s.Hand.Clear();
                s.Melds.Clear();
                s.Anted = false;
            }
            t.Deck.Clear();
            t.Dump.Clear();
            t.Pot = 0;
            t.Turn = -1;
            t.Result = t.Connects = string.Empty;
            t.DueAt = DateTime.MaxValue;
        }

        void SetTurn(Table t, int pos)
        {
            t.Turn = pos;
            t.TurnStart = DateTime.Now;
            t.DueAt = t.Seats[pos].Bot ? DateTime.Now.AddSeconds(BotSeconds) : DateTime.Now.AddSeconds(TurnSeconds);
        }

        void StartAnte(Table t)
        {
            Clear(t);
            t.Phase = Phase.Ante;
            SetTurn(t, 0);
        }

        bool Ante(Table t)
        {
            Seat s = t.Seats[t.Turn];
            s.Worth -= t.Ante;
            s.Anted = true;
            t.Pot += t.Ante;
            Jackpot += t.Ante / 100;
            t.LastMove = t.Turn + "|" + s.Name + "|ante|" + t.Ante;
            t.Connects = string.Empty;
            int next = Enumerable.Range(0, 3).FirstOrDefault(i => !t.Seats[i].Anted, -1);
            if (next >= 0) SetTurn(t, next);
            else Deal(t);
            return true;
        }

        void Deal(Table t)
        {
            t.Deck = NextDeck ?? Rules.NewDeck(random);
            NextDeck = null;
            foreach (Seat s in t.Seats)
            {
                s.Hand = t.Deck.Take(12).ToList();
                t.Deck.RemoveRange(0, 12);
            }
            t.HandId++;
            t.Phase = Phase.Play;
            t.Picked = false;
            t.LastMove = t.Turn + "|" + t.Seats[t.Turn].Name + "|ante-start|" + t.Ante;
            SetTurn(t, (t.HandId - 1) % 3);
            t.AnteOver = true;
        }

        bool Pick(Table t, bool fromDump)
        {
            if (fromDump ? t.Dump.Count == 0 : t.Deck.Count == 0) return false;
            List<string> pile = fromDump ? t.Dump : t.Deck;
            string card = fromDump ? pile.Last() : pile[0];
            pile.Remove(card);
            Seat s = t.Seats[t.Turn];
            s.Hand.Add(card);
            t.Picked = true;
            t.LastMove = t.Turn + "|" + s.Name + "|pick|" + (fromDump ? "dump-" + card : "deck-__");
            t.Connects = string.Empty;
            if (s.Bot) t.DueAt = DateTime.Now.AddSeconds(BotSeconds);
            return true;
        }

        /// <summary>
        /// Dump details: "card|own melds:remaining hand|connects to the others' melds|EOM"; each hand
        /// "mask-id'id", each connect "mask-old ids:new ids" joined by '`'. The cards must be the
        /// player's own, every meld valid; a dump of "__" with an empty hand is tongits.
        /// </summary>
        bool Dump(Table t, string details)
        {
            Seat s = t.Seats[t.Turn];
            string[] parts = details.Split('|');
            if (parts.Length < 3) return false;
            string card = parts[0];
            List<Meld> melds = new List<Meld>();
            List<string> hand = new List<string>();
            foreach (string h in parts[1].Split(':').Where(h => h.IndexOf('-') > 0))
            {
                int mask = int.Parse(h.Substring(0, h.IndexOf('-')));
                List<string> cards = Rules.Cards(h.Substring(h.IndexOf('-') + 1));
                if ((mask & Rules.PLAYER_CARDS) > 0) hand.AddRange(cards);
                else melds.Add(new Meld { Mask = mask, Cards = cards });
            }
            List<KeyValuePair<Meld, List<string>>> connects = new List<KeyValuePair<Meld, List<string>>>();
            foreach (string cn in parts[2].Split('`').Where(x => x.Contains(":")))
            {
                string[] oldNew = cn.Substring(cn.IndexOf('-') + 1).Split(':');
                Meld target = t.Taken.Where(o => o != s).SelectMany(o => o.Melds).FirstOrDefault(m => Rules.SameCards(m.Cards, Rules.Cards(oldNew[0])));
                if (target == null) return false;
                connects.Add(new KeyValuePair<Meld, List<string>>(target, Rules.Cards(oldNew[1])));
            }
            bool tongits = card == "__" && hand.Count == 0;
            List<string> had = s.Hand.Concat(s.Melds.SelectMany(m => m.Cards)).ToList();
            List<string> has = hand.Concat(melds.SelectMany(m => m.Cards)).Concat(connects.SelectMany(x => x.Value)).Concat(tongits ? new string[0] : new[] { card }).ToList();
            if (!Rules.SameCards(had, has) || melds.Any(m => !Rules.IsMeld(m.Cards)) || connects.Any(x => !Rules.IsMeld(x.Key.Cards.Concat(x.Value).ToList()))) return false;
            foreach (KeyValuePair<Meld, List<string>> x in connects) x.Key.Cards.AddRange(x.Value);
            s.Melds = melds;
            s.Hand = hand;
            t.Connects = string.Join("`", connects.Select((x, i) => "c" + i + ":" + string.Join("'", x.Value)));
            FinishDump(t, tongits ? null : card);
            return true;
        }

        void FinishDump(Table t, string card)
        {
            Seat s = t.Seats[t.Turn];
            if (card != null) t.Dump.Add(card);
            t.LastMove = t.Turn + "|" + s.Name + "|dump|" + (card ?? "__");
            if (s.Hand.Count == 0) End(t, t.Turn, Table.WIN_TONGITS);
            else if (t.Deck.Count == 0) End(t, Lowest(t, t.Taken.ToList()), Table.WIN_DECK_RUNS_OUT);
            else
            {
                t.Picked = false;
                SetTurn(t, (t.Turn + 1) % 3);
            }
        }

        static int Lowest(Table t, List<Seat> contenders)
        {
            return Array.IndexOf(t.Seats, contenders.OrderBy(s => s.Points).First());
        }

        bool Call(Table t)
        {
            t.Phase = Phase.Challenge;
            t.Caller = t.Turn;
            foreach (Seat s in t.Seats) s.Answer = 0;
            t.LastMove = t.Turn + "|" + t.Seats[t.Turn].Name + "|call-show|0";
            t.Connects = string.Empty;
            SetTurn(t, (t.Turn + 1) % 3);
            return true;
        }

        bool Answer(Table t, bool fight)
        {
            t.Seats[t.Turn].Answer = fight ? 1 : -1;
            t.LastMove = t.Turn + "|" + t.Seats[t.Turn].Name + "|show|" + (fight ? "fight" : "fold");
            int next = (t.Turn + 1) % 3;
            if (next != t.Caller)
            {
                SetTurn(t, next);
                return true;
            }
            List<Seat> contenders = t.Taken.Where(s => s.Answer > 0).ToList();
            contenders.Insert(0, t.Seats[t.Caller]);
            End(t, Lowest(t, contenders), Table.WIN_DRAW);
            return true;
        }

        /// <summary>The winner takes the pot; each other seat gets its summary line of the rule it lost by.</summary>
        void End(Table t, int winner, int method)
        {
            Seat w = t.Seats[winner];
            w.Worth += t.Pot;
            if (w.Account != null) w.Account.Won[t.Level] = (w.Account.Won.ContainsKey(t.Level) ? w.Account.Won[t.Level] : 0) + t.Pot - t.Ante;
            List<string> summary = new List<string>();
            foreach (Seat s in t.Taken.Where(s => s != w))
            {
                int rule = method == Table.WIN_DRAW ? (s.Answer < 0 ? Table.RULE_FOLD_CHALLENGE : Table.RULE_DRAW_CHALLENGE)
                    : method == Table.WIN_DECK_RUNS_OUT ? Table.RULE_DECK_RUNS_OUT : Table.RULE_WIN_HAND;
                summary.Add(s.Name + "|1:" + rule + ":0:" + t.Ante + "|" + s.Points);
            }
            t.Result = "winner=" + winner + "|" + w.Name + "|" + (t.Pot - t.Ante) + "|" + w.Points + "|0,winmethod=" + method + ",wtd=" + string.Join("`", summary);
            t.Hitter = w.Name;
            t.Phase = Phase.Result;
            t.Turn = -1;
            t.DueAt = DateTime.Now.AddSeconds(ResultSeconds);
        }

        void NextHand(Table t)
        {
            Clear(t);
            t.LastMove = string.Empty;
            foreach (Seat s in t.Taken.Where(s => s.Worth < t.Ante)) s.Status = STATUS_BROKE;
            t.Phase = Phase.Waiting;
            if (!t.Seats.Contains(null) && t.Taken.All(s => s.Status == 0)) StartAnte(t);
        }

        /// <summary>A bot's move, or the move made for a player whose time ran out.</summary>
        void Act(Table t)
        {
            Seat s = t.Seats[t.Turn];
            switch (t.Phase)
            {
                case Phase.Ante: Ante(t); break;
                case Phase.Challenge: Answer(t, false); break;
                case Phase.Play:
                    if (!t.Picked)
                    {
                        if (s.Bot && s.Melds.Count > 0) Call(t);
                        else if (Pick(t, false) && !s.Bot) Act(t);
                        break;
                    }
                    List<string> meld = s.Bot ? Rules.FindMeld(s.Hand) : null;
                    if (meld != null)
                    {
                        s.Melds.Add(new Meld { Mask = Rules.VISIBLE + (Rules.IsSet(meld) ? Rules.ONE_OF_A_KIND : Rules.STRAIGHT_FLUSH), Cards = meld });
                        s.Hand.RemoveAll(meld.Contains);
                    }
                    string card = s.Hand.OrderByDescending(Rules.Value).ThenByDescending(Rules.Rank).FirstOrDefault();
                    if (card != null) s.Hand.Remove(card);
                    t.Connects = string.Empty;
                    FinishDump(t, card);
                    break;
            }
        }

        void Tick()
        {
            lock (sync)
                foreach (Table t in tables.Where(x => x.DueAt <= DateTime.Now))
                {
                    if (t.Phase == Phase.Result) NextHand(t);
                    else if (t.Turn >= 0) Act(t);
                    else t.DueAt = DateTime.MaxValue;
                    Broadcast(t);
                }
        }
    }
}

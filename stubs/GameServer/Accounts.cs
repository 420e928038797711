// Stand-in for the game server and web service (not rebuilt): accounts kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public class Account
    {
        public string Username, Email, Password, Token, Picture = string.Empty;
        public double Balance = 1000;
        public int Avatar = 1;
        public double DailyBonus;
        public DateTime BonusDay;
        /// <summary>Winnings by table level, for the top players.</summary>
        public Dictionary<string, double> Won = new Dictionary<string, double>();
    }

    public class Accounts
    {
        public const double DAILY_BONUS = 500;
        readonly List<Account> accounts = new List<Account>();

        public Account Find(Func<Account, bool> match)
        {
            lock (accounts) return accounts.FirstOrDefault(match);
        }

        public List<Account> All()
        {
            lock (accounts) return accounts.ToList();
        }

        public Account Add(string username, string email, string password)
        {
            Account a = new Account { Username = username, Email = email, Password = password };
            lock (accounts) accounts.Add(a);
            return a;
        }

        public Account ByName(string username)
        {
            return Find(a => string.Equals(a.Username, username, StringComparison.OrdinalIgnoreCase));
        }

        public Account ByToken(string token)
        {
            return string.IsNullOrEmpty(token) ? null : Find(a => a.Token == token);
        }

        public string NewToken(Account a)
        {
            a.Token = Guid.NewGuid().ToString("N");
            return a.Token;
        }

        /// <summary>The first login of a day credits the daily bonus.</summary>
        public void CreditDailyBonus(Account a)
        {
            a.DailyBonus = 0;
            if (a.BonusDay == DateTime.Today) return;
            a.BonusDay = DateTime.Today;
            a.DailyBonus = DAILY_BONUS;
            a.Balance += DAILY_BONUS;
        }

        /// <summary>The account part of a login (with the day's bonus) or balance answer, as ResponseCommand reads it.</summary>
        public static string AccountPart(Account a, bool withBonus)
        {
            double bonus = withBonus ? a.DailyBonus : 0;
            return "acc=" + a.Balance + "|" + a.Avatar + "|" + a.Picture + "|" + bonus + "|" + DAILY_BONUS * 2 + "|" + DAILY_BONUS * 10 + "|" + (bonus > 0 ? 1 : 0);
        }
    }
}

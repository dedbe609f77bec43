// Stand-in for the game server: what it stores, in memory (accounts, sessions, orders, used codes).
namespace GameServer
{
    public class State
    {
        public class Account
        {
            public string UserId, PassportId, Password, Source;
            public string Name = "", Sex = "0", HeadId = "0";
            public bool HasRole;
            public int Gold, Silver, Vip, TotalScore, ReachLvl = 1, Energy = 5;
            public Dictionary<int, int> Props = new(), Cards = new();
            public Dictionary<int, (int Star, int Score)> Scores = new();
            public List<Dictionary<string, string>> Plays = new();
            public List<Mail> Mails = new();
            public HashSet<string> Friends = new();
            public int SignInNum;
            public DateTime LastSignIn;
        }

        public class Mail
        {
            public string Id, Type, Title, Content, FromUserId;
            public DateTime SendDate;
            public bool Handled;
        }

        public class Order
        {
            public string Id, UserId;
            public bool Paid, Used;
        }

        public readonly Dictionary<string, Account> Accounts = new();
        public readonly Dictionary<string, string> Sessions = new();
        public readonly Dictionary<string, Order> Orders = new();
        public readonly HashSet<string> UsedCodes = new();
        int lastId = 10000;

        public string NewId() => (++lastId).ToString();

        public Account NewAccount(string passportId, string password, string source)
        {
            var a = new Account { UserId = NewId(), PassportId = passportId, Password = password, Source = source };
            Accounts[a.UserId] = a;
            return a;
        }

        public Account ByPassport(string passportId) => Accounts.Values.FirstOrDefault(a => a.PassportId == passportId);

        public string NewSession(Account a)
        {
            string sid = Guid.NewGuid().ToString("N");
            Sessions[sid] = a.UserId;
            return sid;
        }

        public void PutMail(Account to, string type, string title, string content, string fromUserId)
        {
            to.Mails.Add(new Mail { Id = NewId(), Type = type, Title = title, Content = content, FromUserId = fromUserId, SendDate = DateTime.Now });
        }
    }
}

// Stand-in for the game server: answers each action from the request's fields and the stored state.
// Status codes: 0 success, 10001 session lost (the game logs in again), 10002 wrong passport or
// password, 10003 bad request. Result flags inside replies: 0 done, 1 refused.
using System.Text.Json;

namespace GameServer
{
    public class Dispatcher
    {
        public const int SessionLost = 10001, LoginFailed = 10002, BadRequest = 10003;
        // Sign-in days in a round, as the game's sign-in table holds them (days 0-8).
        const int SignDays = 9;
        readonly State state;

        public Dispatcher(State state) { this.state = state; }

        public (int Status, string Description, Rec Body) Handle(int actionId, Dictionary<string, string> f)
        {
            string S(string k) => f.TryGetValue(k, out var v) ? v : "";
            int I(string k) => int.TryParse(S(k), out var v) ? v : 0;
            var body = new Rec();
            State.Account a;
            switch (actionId)
            {
                case 1002:
                    a = state.NewAccount("P" + state.NewId(), Random.Shared.Next(100000, 1000000).ToString(), "tourist");
                    body.Add("passportID", a.PassportId);
                    body.Add("password", a.Password);
                    return (0, "", body);
                case 1004:
                    a = state.ByPassport(S("Pid"));
                    if (a == null || a.Password != S("Password")) return (LoginFailed, "wrong passport or password", body);
                    body.Add("GuideID", a.HasRole ? 0 : 1005);
                    body.Add("SessionID", state.NewSession(a));
                    body.Add("UserID", a.UserId);
                    return (0, "", body);
                case 9001:
                    if (S("UserID") == "") return (BadRequest, "no platform user id", body);
                    a = PlatformAccount(S("Channel") + "_" + S("UserID"), S("Channel"), S("userName"));
                    body.Add("GuideId", a.HasRole ? 0 : 1005);
                    body.Add("Pid", a.PassportId);
                    body.Add("Sid", state.NewSession(a));
                    body.Add("Uid", a.UserId);
                    return (0, "", body);
                case 9003:
                    if (S("Token") == "") return (BadRequest, "no platform user id", body);
                    a = PlatformAccount("360_" + S("Token"), "360", S("Token"));
                    body.Add("GuideId", a.HasRole ? 0 : 1005);
                    body.Add("PassportID", a.PassportId);
                    body.Add("QihooId", S("Token"));
                    body.Add("QihooName", a.Name);
                    body.Add("QihooSex", a.Sex);
                    body.Add("QihooAvatar", a.HeadId);
                    body.Add("RetailID", S("UserOrigin"));
                    body.Add("SessionID", state.NewSession(a));
                    body.Add("UserID", a.UserId);
                    return (0, "", body);
                case 9004:
                    body.Add("QihooId", S("Token"));
                    return (0, "", body);
            }

            if (!state.Sessions.TryGetValue(S("Sid"), out var uid) || uid != S("Uid")) return (SessionLost, "session lost", body);
            a = state.Accounts[uid];
            switch (actionId)
            {
                case 1005:
                    a.Name = S("roleName");
                    a.Sex = S("Sex");
                    a.HeadId = S("HeadID");
                    a.HasRole = true;
                    break;
                case 8001:
                    body.Add("NotSignIn", a.LastSignIn.Date == DateTime.Today ? 1 : 0);
                    body.Add("SignInNum", a.LastSignIn.Date == DateTime.Today ? a.SignInNum : Streak(a));
                    break;
                case 8002:
                    if (a.LastSignIn.Date == DateTime.Today)
                    {
                        body.Add("NotSignIn", 1);
                        break;
                    }
                    a.SignInNum = Streak(a) + 1;
                    a.LastSignIn = DateTime.Now;
                    body.Add("NotSignIn", 0);
                    break;
                case 8050:
                    AddStats(body, a);
                    AddProps(body, a);
                    body.Add("cardlength", a.Cards.Count);
                    body.Add("cardPack", a.Cards.Select(c => new Rec { { "cardName", c.Key }, { "cardNum", c.Value } }).ToList());
                    body.Add("scorelength", a.Scores.Count);
                    body.Add("ScorePack", a.Scores.Select(s => new Rec { { "StageNum", s.Key }, { "StageScoreStar", s.Value.Star }, { "StageScoreDetail", s.Value.Score } }).ToList());
                    break;
                case 8055:
                    a.Props = new Dictionary<int, int>();
                    foreach (JsonElement p in JsonDocument.Parse(S("propPack")).RootElement.EnumerateArray())
                        a.Props[p.GetProperty("PropsEquipName").GetInt32()] = p.GetProperty("PropsEquipNum").GetInt32();
                    body.Add("updateflag", 0);
                    body.Add("feedbackFlag", 0);
                    AddProps(body, a);
                    break;
                case 8057:
                    a.Gold = I("Gold");
                    a.Silver = I("silver");
                    a.Energy = I("energyNum");
                    a.Vip = I("Viplvl");
                    a.Name = S("nickName");
                    // Progress never goes back: level and stars keep the higher of stored and uploaded.
                    a.ReachLvl = Math.Max(a.ReachLvl, I("reachLvl"));
                    a.TotalScore = Math.Max(a.TotalScore, I("totalScore"));
                    AddStats(body, a);
                    break;
                case 8101:
                    body.Add("coinUpdateResult", Purchase(a, S("Type"), I("Gold"), S("CionUpdateId")) ? 0 : 1);
                    body.Add("goldNum", a.Gold);
                    body.Add("itemId", I("GoodsSn"));
                    break;
                case 8201:
                    int stage = I("stageNum");
                    a.Plays.Add(new Dictionary<string, string>(f));
                    a.Scores.TryGetValue(stage, out var best);
                    a.Scores[stage] = (Math.Max(best.Star, I("starNum")), Math.Max(best.Score, I("score")));
                    if (I("winFlag") == 1) a.ReachLvl = Math.Max(a.ReachLvl, stage + 1);
                    a.TotalScore = Math.Max(a.TotalScore, a.Scores.Values.Sum(s => s.Star));
                    body.Add("stageNum", stage);
                    body.Add("updateFlag", 0);
                    break;
                case 8301:
                    AddRanking(body, a, a.Friends.Select(id => state.Accounts[id]).Append(a), I("StageNum"), I("FriendsLength"));
                    break;
                case 8302:
                    AddRanking(body, a, state.Accounts.Values.Where(x => x.HasRole), I("StageNum"), I("FriendsLength"));
                    break;
                case 8501:
                    var mails = a.Mails.Where(m => !m.Handled).ToList();
                    body.Add("MailLength", mails.Count);
                    body.Add("MailPack", mails.Select(m =>
                    {
                        var from = state.Accounts.GetValueOrDefault(m.FromUserId ?? "");
                        return new Rec
                        {
                            { "MailID", m.Id }, { "MailType", m.Type }, { "Title", m.Title }, { "Content", m.Content },
                            { "FromUserID", m.FromUserId ?? "" }, { "FromUserName", from?.Name ?? "" }, { "SendDate", m.SendDate },
                            { "headImg", from?.HeadId ?? "" }, { "ReachLvl", from?.ReachLvl ?? 0 },
                        };
                    }).ToList());
                    break;
                case 8502:
                    var ids = JsonSerializer.Deserialize<List<string>>(S("JsonMailId"));
                    var handled = a.Mails.Where(m => !m.Handled && ids.Contains(m.Id)).ToList();
                    foreach (var m in handled)
                    {
                        m.Handled = true;
                        if (S("HandleType") != "agree") continue;
                        if (m.Type == "Friend" && state.Accounts.TryGetValue(m.FromUserId, out var from))
                        {
                            a.Friends.Add(from.UserId);
                            from.Friends.Add(a.UserId);
                        }
                        else if (m.Type == "Energy") a.Energy++;
                    }
                    body.Add("MailLength", handled.Count);
                    body.Add("MailPack", handled.Select(m => new Rec { { "MailID", m.Id } }).ToList());
                    break;
                case 8603:
                    var to = state.Accounts.GetValueOrDefault(S("ToUserID"));
                    bool apply = to != null && to != a && !a.Friends.Contains(to.UserId);
                    if (apply) state.PutMail(to, "Friend", S("Title"), S("Content"), a.UserId);
                    body.Add("applyForFriendResult", apply ? 0 : 1);
                    break;
                case 8604:
                    bool removed = a.Friends.Remove(S("FriendId"));
                    if (removed) state.Accounts[S("FriendId")].Friends.Remove(a.UserId);
                    body.Add("friendDelResult", removed ? 0 : 1);
                    break;
                case 8607:
                    bool send = a.Friends.Contains(S("FriendId"));
                    if (send) state.PutMail(state.Accounts[S("FriendId")], "Energy", "energy", "", a.UserId);
                    body.Add("sendEnergyResult", send ? 0 : 1);
                    body.Add("FriendId", S("FriendId"));
                    break;
                case 8701:
                    body.Add("Available", S("CodeNum") != "" && state.UsedCodes.Add(S("CodeNum")) ? 0 : 1);
                    break;
                case 9101:
                    string orderId = S("OrderId") == "" || state.Orders.ContainsKey(S("OrderId")) ? state.NewId() : S("OrderId");
                    state.Orders[orderId] = new State.Order { Id = orderId, UserId = a.UserId };
                    body.Add("orderId", orderId);
                    break;
                default:
                    return (BadRequest, "unknown action " + actionId, body);
            }
            return (0, "", body);
        }

        // The days in a row today's claim goes on from: none after a gap or after a full round of SignDays.
        static int Streak(State.Account a) => a.LastSignIn.Date == DateTime.Today.AddDays(-1) && a.SignInNum < SignDays ? a.SignInNum : 0;

        State.Account PlatformAccount(string passportId, string source, string name)
        {
            var a = state.ByPassport(passportId);
            if (a != null) return a;
            a = state.NewAccount(passportId, null, source);
            a.Name = name;
            return a;
        }

        // Gold spent (USE) needs enough gold; a gift (GIFT) adds it; a paid purchase (PAY, PAYGOODS)
        // adds it only for this player's order marked paid and not yet used.
        bool Purchase(State.Account a, string type, int gold, string orderId)
        {
            switch (type)
            {
                case "USE":
                    if (a.Gold < gold) return false;
                    a.Gold -= gold;
                    return true;
                case "GIFT":
                    a.Gold += gold;
                    return true;
                case "PAY":
                case "PAYGOODS":
                    var order = state.Orders.GetValueOrDefault(orderId);
                    if (order == null || order.UserId != a.UserId || !order.Paid || order.Used) return false;
                    order.Used = true;
                    a.Gold += gold;
                    return true;
            }
            return false;
        }

        static void AddStats(Rec body, State.Account a)
        {
            body.Add("Gold", a.Gold);
            body.Add("silver", a.Silver);
            body.Add("reachLvl", a.ReachLvl);
            body.Add("energyNum", a.Energy);
            body.Add("totalScore", a.TotalScore);
        }

        static void AddProps(Rec body, State.Account a)
        {
            body.Add("proplength", a.Props.Count);
            body.Add("PropPack", a.Props.Select(p => new Rec { { "PropsEquipName", p.Key }, { "PropsEquipNum", p.Value } }).ToList());
        }

        // Stage 0 ranks by total stars, any other stage by that stage's best score (players who played it).
        static void AddRanking(Rec body, State.Account me, IEnumerable<State.Account> players, int stage, int length)
        {
            var rows = new List<(State.Account P, int Star, int Score)>();
            foreach (var p in players)
            {
                if (stage == 0) rows.Add((p, p.TotalScore, p.Scores.Values.Sum(s => s.Score)));
                else if (p.Scores.TryGetValue(stage, out var s)) rows.Add((p, s.Star, s.Score));
            }
            rows = rows.OrderByDescending(r => stage == 0 ? r.Star : r.Score).ThenByDescending(r => r.Score).ToList();
            body.Add("userPos", rows.FindIndex(r => r.P == me) + 1);
            rows = rows.Take(length).ToList();
            body.Add("Friendlength", rows.Count);
            body.Add("Friendpack", rows.Select(r => new Rec
            {
                { "userId", r.P.UserId }, { "nickname", r.P.Name }, { "headImg", r.P.HeadId }, { "userSource", r.P.Source },
                { "starNum", r.Star }, { "scoreNum", r.Score }, { "ReachLvl", r.P.ReachLvl },
            }).ToList());
            body.Add("levelnbr", stage);
        }
    }
}

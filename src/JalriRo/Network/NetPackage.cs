/*
 * Abstract base for network packages, carrying the action id and action, a timeout flag, an error
 * message and code, caller data and the reader for the reply.
 */
namespace JalriRo.Network
{
    using System;

    /// <summary>
    /// 数据包的基类
    /// </summary>
    public abstract class NetPackage
    {
        protected NetPackage()
        {
        }

        #region 成员
        public int ActionId { get; set; }

        public GameAction Action { get; set; }

        public bool IsOverTime { get; set; }

        public string ErrorMsg { get; set; }

        public int ErrorCode { get; set; }

        public object UserData { get; set; }

        public NetReader Reader { get; set; }
        #endregion
    }
}

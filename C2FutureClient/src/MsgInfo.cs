/*
 * Defines order-sound and conditional-order types, two forms of a conditional order, and a helper
 * that plays a sound for an order result. PreOrderJsModel keeps every field as text, as it comes
 * from the page. PreOrderModel holds typed values, with direction, open/close and flag as single
 * chars.
 */
using Ctp;
using Model;

namespace C2FutureClient
{
    public enum wavType
    {
        报单错误,
        报单正确
    }

    /// <summary>
    /// 条件单类型; the names are compared with the PreType that the order page sends.
    /// </summary>
    public enum PreOrderEnum
    {
        预埋,
        止损,
        止盈
    }

    public class PreOrderJsModel
    {
        public string PreIndex { get; set; }
        public string UserId { get; set; }
        public string InstId { get; set; }
        public string DC { get; set; }
        public string KP { get; set; }
        public string Vol { get; set; }
        public string Flag { get; set; }
        public string PreType { get; set; }
        public string Price { get; set; }
        public string Loss { get; set; }
        public string Profit { get; set; }
        public string Loss2 { get; set; }
        public string FromTime { get; set; }
        public string EndTime { get; set; }
        public int TotalTimes { get; set; }
        public int OkTimes { get; set; }
    }

    public class PreOrderModel
    {
        public string PreIndex { get; set; }//预埋单编号
        public string UserId { get; set; }
        public string InstId { get; set; }
        public char DC { get; set; }
        public char KP { get; set; }
        public int Vol { get; set; }
        public char Flag { get; set; }//有没有止盈
        public string PreType { get; set; }//开仓当前 or 挂单预埋
        public float Price { get; set; }//当前价 or 预埋价
        public float Loss { get; set; }
        public float Profit { get; set; }
        public float Loss2 { get; set; }
        public long FromTime { get; set; }
        public long EndTime { get; set; }
        public int TotalTimes { get; set; }
        public int OkTimes { get; set; }
        public float MaxProfit { get; set; }//账户盈利的单的最大盈利
    }

    public class PlaySound
    {
        static string Dir = System.Windows.Forms.Application.StartupPath + "\\Sound\\";
        /// <summary>
        /// One shared player, so each new sound replaces the file of the previous one.
        /// </summary>
        static System.Media.SoundPlayer player = new System.Media.SoundPlayer();
        /// <summary>
        /// msgType is compared with the wavType values, 0 for failure and 1 for success; any other
        /// value returns without sound, and a missing file is skipped silently.
        /// </summary>
        public static void Play(int msgType)
        {
            string wavFile = string.Empty;
            switch (msgType)
            {
                case (int)wavType.报单错误:
                    {
                        wavFile = Dir + "OrderFail.wav";
                        break;
                    }
                case (int)wavType.报单正确:
                    {
                        wavFile = Dir + "OrderOK.wav";
                        break;
                    }
                default:
                    return;
            }

            if (System.IO.File.Exists(wavFile))
            {
                player.SoundLocation = wavFile;
                player.Load();
                // Load reads the file first; SoundPlayer.Play then plays it without blocking the
                // caller.
                player.Play();
            }
        } 
    }
}

/*
 * Writes each message to Unity's log with the channel name in brackets in front; info messages
 * also carry "INFO:".
 */
namespace Logger
{
    public class LogChannel
    {
        private readonly string m_Name;

        public LogChannel(string name)
        {
            m_Name = name;
        }

        public void PrintDebug(string message)
        {
            UnityEngine.Debug.Log("[" + m_Name + "] " + message);
        }

        public void PrintInfo(string message)
        {
            UnityEngine.Debug.Log("[" + m_Name + "] INFO: " + message);
        }
    }
}

// Stand-in for the network SDK's error (GiftUnityNetwork.NetworkError): a request that the server
// refused or could not answer. The game reads none of its members; it prints as its status and
// the server's message.
namespace GiftUnityNetwork
{
    public class NetworkError
    {
        private readonly int m_Status;
        private readonly string m_Message;

        internal NetworkError(int status, string message)
        {
            m_Status = status;
            m_Message = message;
        }

        public override string ToString()
        {
            return "NetworkError " + m_Status + ": " + m_Message;
        }
    }
}

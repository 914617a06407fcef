// Stand-in for the network SDK's request input (GiftUnityNetwork.GiftAPIInput): the base of the
// game's input classes, whose public fields are the JSON body of a request.
namespace GiftUnityNetwork
{
    public class GiftAPIInput
    {
        public GiftAPIInput()
        {
        }
    }
}

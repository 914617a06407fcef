// Stand-in for the network SDK's answer output (GiftUnityNetwork.GiftAPIOutput): the base of some
// of the game's output classes, whose public fields are read from the JSON of an answer.
namespace GiftUnityNetwork
{
    public class GiftAPIOutput
    {
    }
}

/*
 * Empty subclass of GameSetupRawConfig that adds no members of its own.
 */
using GiftGameSetup;

public class GameSetupDefaultConfig : GameSetupRawConfig
{
}

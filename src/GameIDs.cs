// Names for the in-game menu and stage numbers that the scripts compare against.
namespace GameIDs
{
    public enum InGameMenuIDs
    {
        MAIN_MENU = 0,
        BLOCK_DEPLETED = 23,
        OUTLINE_TOUCHED = 26
    }

    // The tutorial stages that bring the Medium Pillar and the Big Floating Block.
    public enum StageIDs
    {
        INFLATION = 2,
        INFLATION_ULTRA = 3
    }
}

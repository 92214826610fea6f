/*
 * Declares the shared enumerations for tool modes, resource kinds, structure kinds and terrain
 * soil kinds used by the map and toolbar code.
 */
namespace Ld31
{
    public enum ToolType
    {
        NONE,
        BUILDING,
        REMOVAL
    }

    public enum Resources
    {
        Wood,
        Stone,
        Steel,
        Grain,
        Meat,
        Spices,
        Tools,
        Toys,
        Jewels,
        Manual,
        Service,
        Specialized
    }

    public enum StructureType
    {
        Mine,
        Farm, 
        Workshop,
        Market,
        House,
        PowerUp
    }

    /// <summary>
    /// Map cells store soil as an int that the toolbar compares with these values cast to int, so
    /// the member order is part of the stored data.
    /// </summary>
    public enum SoilType
    {
        Any,
        Grass,
        Water,
        Dirt,
        Rubble,
        Pepples,
        Shrubbery,
        Stubble,
        Iron,
        Stone,
        Wood,
        Rocks,
        Ferns,
        Lichen,
        Moss,
        Dust
    }
}

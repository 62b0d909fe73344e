/// <summary>
/// Kinds of item that an Item's CurrentItem can be set to.
/// </summary>
public enum Items
{
    Nails,
    Egg,
    BananaPeel,
    Key,
    Fork,
    Laxative,
    Screwdriver,
    CottageCheese,
    Scissors,
    JarOfChili,
    Ammunition,
    Butter,
    Mousetrap
}

// ChristmasTree.cs imports this namespace and uses nothing from it.
namespace Battle_Royale.Shop
{
}

// Stand-in for the package UraniumUI: the base class of the app's tree and tab models.
namespace UraniumUI;

public abstract class UraniumBindableObject : BindableObject
{
}

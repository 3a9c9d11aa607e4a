/*
 * Contract each plug-in implements; Name is its key for Execute.
 */
namespace Zenrolor.Maths
{
    public interface IMath
    {
        string Name { get; }
        string Caption { get; }
        object Execute(string[] parameters, object[] buff,string equipBrand);
    }
}

// Stand-in for Zenject (Factory<TParam1, TParam2, TParam3, TValue>): the base of a factory of
// values made with three arguments, which the game declares but never creates through.
namespace Zenject
{
    public class Factory<TParam1, TParam2, TParam3, TValue> : FactoryBase
    {
    }
}

// Stand-in for Zenject (Factory<TParam1, TParam2, TParam3, TValue>): makes values with three
// arguments to inject.
namespace Zenject
{
    public class Factory<TParam1, TParam2, TParam3, TValue> : FactoryBase
    {
        public TValue Create(TParam1 param1, TParam2 param2, TParam3 param3)
        {
            return Make<TValue>(param1, param2, param3);
        }
    }
}

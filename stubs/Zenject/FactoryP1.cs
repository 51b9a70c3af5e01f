// Stand-in for Zenject (Factory<TParam1, TValue>): makes values with one argument to inject.
namespace Zenject
{
    public class Factory<TParam1, TValue> : FactoryBase
    {
        public TValue Create(TParam1 param1)
        {
            return Make<TValue>(param1);
        }
    }
}

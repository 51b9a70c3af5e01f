// Stand-in for Zenject (Factory<TValue>): makes values as its BindFactory binding says.
namespace Zenject
{
    public class Factory<TValue> : FactoryBase
    {
        public TValue Create()
        {
            return Make<TValue>();
        }
    }
}

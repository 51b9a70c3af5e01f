// Stand-in for Zenject (ITickable): a bound service ticked every frame by its scene context.
namespace Zenject
{
    public interface ITickable
    {
        void Tick();
    }
}

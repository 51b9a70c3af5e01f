// Stand-in for Zenject (InjectOptionalAttribute): like Inject, but left unset when nothing is bound.
namespace Zenject
{
    public class InjectOptionalAttribute : InjectAttribute
    {
        internal override bool Optional
        {
            get { return true; }
        }
    }
}

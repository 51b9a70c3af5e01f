// Stand-in for the Unity engine: UnityEngine.UI.InputField, a text field.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public void ActivateInputField()
        {
        }
    }
}

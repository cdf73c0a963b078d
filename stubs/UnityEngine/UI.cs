// Stand-in for Unity's UnityEngine.UI controls: the values the scripts read and set. Nothing is drawn,
// and no event fires: the host calls the handlers that a scene would wire to them.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value { get; set; }
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn { get; set; }
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Button : MonoBehaviour
    {
    }
}

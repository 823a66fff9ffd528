// Stand-in for the JalbeTix UI controller Asset Store package (not the package itself): the base
// classes the example panels derive from. Show and Hide switch the GameObject on and off.
using UnityEngine;

namespace JalbeTix
{
    public class UIController : MonoBehaviour
    {
        public virtual void Show() { gameObject.SetActive(true); }
        public virtual void Hide() { gameObject.SetActive(false); }
    }
}

namespace JalbeTix.UIControllerExamples
{
    public class UIControllerExample : UIController { }
}

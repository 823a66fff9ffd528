using UnityEngine;

namespace JalbeTix.UIControllerExamples.CSS
{
    /// <summary>
    /// This class is the controller for the CSS example 7 - css/example7/square.prefab.
    /// It does nothing. It is here just because UIControllerExamples require a UIController.
    /// </summary>
    public class Square : UIController
    {
    }
}

using UnityEngine;

namespace JalbeTix.UIControllerExamples.Popup
{
    /// <summary>
    /// *Important: This class is for Example 8 - UI Controller Example 8.
    /// Simple inheritation of <see cref="UIControllerExample" />.
    /// </summary>
    public class UIControllerExample8 : UIControllerExample
    {
        /// <summary>
        /// Shows this panel and hides all of its child controllers.
        /// </summary>
        public override void Show()
        {
            base.Show();

            // GetComponentsInChildren also returns the component on this object and skips inactive
            // descendants. The self check keeps this panel visible, and children that are already
            // hidden are left alone.
            var controllers = GetComponentsInChildren<UIController>();
            foreach (var controller in controllers)
            {
                if (controller != this)
                {
                    // This runs after base.Show, so every child popup starts hidden whenever the
                    // panel opens.
                    controller.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows child layer popup by the given <paramref name="path" />.
        /// </summary>
        private void ShowChild(string path)
        {
            var child = GetChild(path);
            if (child == null)
            {
                return;
            }

            child.Show();
        }

        /// <summary>
        /// Hides child layer popup by the given <paramref name="path" />.
        /// </summary>
        private void HideChild(string path)
        {
            var child = GetChild(path);
            if (child == null)
            {
                return;
            }

            child.Hide();
        }

        /// <summary>
        /// Gets child popup with type <see cref="UIController" /> by the given path.
        /// </summary>
        /// <returns>Returns a <see cref="UIController" />.</returns>
        private UIController GetChild(string path)
        {
            // The path is relative to this transform, with '/' between levels.
            var child = transform.Find(path);
            if (child == null)
            {
                return null;
            }

            // This is also null when the object has no UIController, so the callers' null checks
            // cover a missing path and a missing controller alike.
            return child.GetComponent<UIController>();
        }
    }
}

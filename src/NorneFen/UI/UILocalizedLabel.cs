/*
 * Keeps a sibling UILabel's text matched to a localization key: Awake finds the label, Start fills
 * it in, and each later key assignment fills it in again.
 */
namespace NorneFen.UI
{
    using UnityEngine;

    [RequireComponent(typeof(UILabel))]
    public class UILocalizedLabel : MonoBehaviour
    {
        public UILabel label;
        [HideInInspector, SerializeField]
        private string mKey;

        public UILocalizedLabel() { }

        public string key
        {
            get
            {
                return this.mKey;
            }
            set
            {
                this.mKey = value;
                // Before the label is found, Refresh does nothing, and Start fills it in later.
                this.Refresh();
            }
        }

        private void Awake()
        {
            this.label = this.GetComponent<UILabel>();
        }

        private void Start()
        {
            this.Refresh();
        }

        public void Refresh()
        {
            // Unity's bool test treats a destroyed label as missing too.
            if (!this.label)
            {
                return;
            }

            this.label.text = LocalizationManager.instance.Get(this.key);
            this.label.MarkAsChanged();
        }
    }
}

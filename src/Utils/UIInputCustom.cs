/*
 * A text input that reports input longer than its characterLimit through OnInvalid (the chat
 * screen shows its too-long tip) before cutting it to the limit as UIInput does.
 */
using System;

namespace utils
{
    public class UIInputCustom : UIInput
    {
        public Action OnInvalid;

        public new string value
        {
            get { return base.value; }
            set
            {
                if (value != null && characterLimit > 0 && value.Length > characterLimit && OnInvalid != null)
                {
                    OnInvalid();
                }
                base.value = value;
            }
        }
    }
}

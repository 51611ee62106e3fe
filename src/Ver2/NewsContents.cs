/*
 * Base for news panels. Start binds the Menu button to ConfirmNews, and Init records whether the
 * panel is shown in detail before calling the subclass's InitInternal. TriggerFocus refreshes
 * focus on the enclosing layout.
 */
using UnityEngine;

namespace Ver2
{
    public class NewsContents : MonoBehaviour
    {
        protected bool InDetail;

        public virtual void Start()
        {
            var handler = GameObject.FindGameObjectWithTag("InputHandler").GetComponent<InputHandler>();
            handler.BindButton(ButtonType.Menu, 0, ConfirmNews);
        }

        public void Init(News news, bool inDetail)
        {
            InDetail = inDetail;
            InitInternal(news);
        }

        protected virtual void InitInternal(News news)
        {

        }

        public virtual void ConfirmNews()
        {

        }

        protected void TriggerFocus()
        {
            // The search starts at the parent, so a UILayout on this object itself is skipped.
            transform.parent.GetComponentInParent<Syvovan.UI.UILayout>().gameObject.GetComponent<Syvovan.UI.UIElement>().TriggerFocus();
        }
    }
}

// Stands in for UnityEngine.EventSystems.EventSystem: keeps the selected UI object.
// There is no pointer or pad here; the host and the code select objects through SetSelectedGameObject.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static EventSystem active;

        // The last enabled event system; one is made when the scene has none, as every scene has one.
        public static EventSystem current
        {
            get
            {
                if (!active)
                {
                    active = new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return active;
            }
        }

        GameObject selected;

        public GameObject currentSelectedGameObject => selected;

        void Awake()
        {
            active = this;
        }

        void OnEnable()
        {
            active = this;
        }

        void OnDisable()
        {
            if (active == this)
            {
                active = null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }
    }
}

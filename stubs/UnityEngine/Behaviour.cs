// Stand-in for Unity (UnityEngine): Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        // OnEnable/OnDisable run when this changes on an active object.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }
}

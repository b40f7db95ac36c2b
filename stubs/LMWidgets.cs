// Stand-in for the LMWidgets widgets: a toggle button pushed along its local z, and the data
// binders that a slider, toggle or dial writes its value through.
using UnityEngine;

namespace LMWidgets
{
    public abstract class ButtonToggleBase : MonoBehaviour
    {
        public float m_localTriggerDistance = 0.025f;
        public float m_localCushionThickness = 0.005f;
        public bool toggleState;
        Vector3 rest;

        public abstract void ButtonTurnsOn();
        public abstract void ButtonTurnsOff();

        protected virtual void Start() => rest = transform.localPosition;

        /// <summary>Pushed past the trigger distance, the button flips and springs back.</summary>
        protected virtual void FixedUpdate()
        {
            if (transform.localPosition.z - rest.z < m_localTriggerDistance) return;
            toggleState = !toggleState;
            if (toggleState) ButtonTurnsOn(); else ButtonTurnsOff();
            transform.localPosition = rest;
        }
    }

    public abstract class DataBinder<T> : MonoBehaviour
    {
        protected abstract void setDataModel(T value);
        public abstract T GetCurrentData();
        /// <summary>Called by the widget when the user changes its value.</summary>
        public void SetCurrentData(T value) => setDataModel(value);
    }

    public abstract class DataBinderSlider : DataBinder<float> { }
    public abstract class DataBinderToggle : DataBinder<bool> { }
    public abstract class DataBinderDial : DataBinder<string> { }
}

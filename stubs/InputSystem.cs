// Stand-in for the Input System package: PlayerInput sends "On" and the action's name to the
// scripts of its object with the value, as its Send Messages behaviour does.
namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        readonly object value;
        internal InputValue(object value) => this.value = value;
        public T Get<T>() => (T)value;
    }

    public class PlayerInput : MonoBehaviour
    {
        /// <summary>Called by the example for an action of the player's.</summary>
        public void Send(string action, object value) => gameObject.SendMessage("On" + action, new InputValue(value));
    }
}

// Stand-in for the touch joystick: a plain script that the HUD code switches on and off.
public class TouchController : UnityEngine.MonoBehaviour { }

// Stand-in for the Unity engine, written for this project: the UI event system. There is no UI
// raycasting headless, so the pointer is never over a UI object (the host clicks buttons directly).
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

// Stand-in for the Unity engine (UnityEngine): Component (its GameObject, name and destruction).
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get => gameObject is null ? base.name : gameObject.name;
            set
            {
                if (gameObject is null)
                {
                    base.name = value;
                }
                else
                {
                    gameObject.name = value;
                }
            }
        }

        internal virtual void EngineDestroy()
        {
            gameObject.components.Remove(this);
            Engine.components.Remove(this);
            destroyed = true;
        }
    }
}

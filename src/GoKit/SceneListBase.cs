namespace Gokit
{
    /// <summary>
    /// A scene name; subclasses list their scenes as static instances, compared by reference.
    /// </summary>
    public class SceneListBase
    {
        public static readonly SceneListBase None = new SceneListBase(string.Empty);

        public string Value { get; private set; }

        protected SceneListBase(string value) {
            Value = value;
        }
    } // SceneListBase
} // Gokit

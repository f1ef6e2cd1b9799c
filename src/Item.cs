namespace Dorletra.Application
{
    /// <summary>
    /// An entry of the store: a ball or a plate skin.
    /// </summary>
    public class Item
    {
        public enum Type { BALL, PLATE }

        public Type type;

        public int id;

        public Item(Type type, int id)
        {
            this.type = type;
            this.id = id;
        }
    }
}

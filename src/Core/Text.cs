namespace Dorletra
{
    /// <summary>
    /// A node that shows a number in its UI text.
    /// </summary>
    public class Text : Node
    {
        public virtual void SetData(int value)
        {
            GetComponent<UnityEngine.UI.Text>().text = value.ToString();
        }
    }
}

namespace ObteVan
{
    /// <summary>
    /// Combo box entry: Name is shown, Value holds the entry's index.
    /// </summary>
    public class Item
    {
        public string Name;
        public int Value;

        public Item(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

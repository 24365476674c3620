namespace SeldeRio.Classes
{
    /// <summary>
    /// One row of the products list: the templates bind to ActualObject, and IsEdited is set when
    /// any property of it changes, so the list knows which rows to commit.
    /// </summary>
    public class ListviewDataTemplateSelector
    {
        public ListviewDataTemplateSelector(ObservableObject actualObject)
        {
            ActualObject = actualObject;
            actualObject.PropertyChanged += delegate { IsEdited = true; };
        }

        public ObservableObject ActualObject { get; private set; }

        public bool IsEdited { get; set; }
    }
}

/*
 * Holds static collections that are shared across the views. Each stays null until it is set.
 * ConstLines checks ConstTexts for null, and the views bind these instances directly, so edits
 * show up everywhere.
 */
namespace SeldeRio
{
    using System.Collections.ObjectModel;

    using SeldeRio.Classes;
    using SeldeRio.Classes.UIObjects;

    public static class GlobalObjects
    {
        internal static ObservableCollection<ProductUIObject> Products { get; set; }

        internal static ObservableCollectionEx<ConstTextUIObject> ConstTexts { get; set; }

        internal static ObservableCollectionEx<SettingUIObject> Settings { get; set; }

        internal static ObservableCollectionEx<ScaleUIObject> Scales { get; set; }

        internal static ObservableCollectionEx<CustomerUIObject> Customers { get; set; }
    }
}

/*
 * Builds WPF list views whose columns come from UIDescription attributes on the element type's
 * properties. GetAllDescriptors pairs each attributed property with its attribute. CreateList
 * turns those pairs into bound GridView columns ordered by SortOrder, and CreateNamesList puts
 * such a list under a title label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GothicQuestVerwaltung.Model;
using System.Windows.Controls;
using System.Windows.Data;

namespace GothicQuestVerwaltung.Helper
{
    public static class UIHelper
    {
        public static ListView CreateList<T>(List<T> inData, Type inUIType = null)
        {
            var tmpResult = new ListView();
            // Places the list in row 4 of a parent Grid; CreateNamesList later moves it to row 1.
            tmpResult.SetValue(Grid.RowProperty, 4);
            var tmpView = new GridView();
            tmpResult.ItemsSource = inData;
            tmpResult.View = tmpView;
            foreach (var tmpKeyValue in GetAllDescriptors(typeof(T), inUIType)
                .OrderBy(inItem => inItem.Item1.SortOrder))
            {
                var tmpColumn = new GridViewColumn();
                // Columns bind by property name, so the cells show the values of the items in
                // inData.
                tmpColumn.DisplayMemberBinding = new Binding(tmpKeyValue.Item2.Name);
                tmpColumn.Header = tmpKeyValue.Item1.Description;
                tmpView.Columns.Add(tmpColumn);
            }

            return tmpResult;
        }

        public static Grid CreateNamesList<T>(List<T> inData, string inTitle, Type inUIType = null)
        {
            var tmpResult = new Grid();
            var tmpDefinition = new RowDefinition();
            var tmpDefinition2 = new RowDefinition();
            // A fixed 25-pixel title row sits above an auto-sized row for the list, whose height
            // is capped at 200.
            tmpDefinition.Height = new System.Windows.GridLength(25, System.Windows.GridUnitType.Pixel);
            tmpDefinition2.Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Auto);
            tmpResult.RowDefinitions.Add(tmpDefinition);
            tmpResult.RowDefinitions.Add(tmpDefinition2);

            var tmpList = CreateList(inData, inUIType);
            tmpList.MaxHeight = 200;
            var tmpLabel = new Label {Content = inTitle};

            tmpResult.Children.Add(tmpLabel);
            tmpResult.Children.Add(tmpList);
            Grid.SetRow(tmpLabel, 0);
            Grid.SetRow(tmpList, 1);
            return tmpResult;
        }

        public static List<Tuple<UIDescription, PropertyInfo>> GetAllDescriptors(Type inType, Type inUIType = null)
        {
            // inUIType may name a different attribute type, but only attributes that are
            // UIDescription or derive from it are kept, because of the type check below.
            if (inUIType == null)
                inUIType = typeof(UIDescription);
            var tmpResult = new List<Tuple<UIDescription, PropertyInfo>>();

            foreach (var tmpProperty in inType.GetProperties())
                if (tmpProperty.GetCustomAttribute(inUIType) is UIDescription tmpAttr)
                    tmpResult.Add(new Tuple<UIDescription, PropertyInfo>(tmpAttr, tmpProperty));
            return tmpResult;
        }
    }
}

/*
 * Shows the translated names of an enum type and keeps SelectedEnumValue, a two-way bindable enum
 * value, in step with SelectedIndex. Setting EnumType binds ItemsSource to the Value list of a
 * TranslationEnumData, which has one entry per enum value in Enum.GetValues order, so a list
 * position maps to an enum value by index. When ItemsSource is replaced, the coerce callback saves
 * the current SelectedEnumValue in a static dictionary keyed by control, and the change callback
 * puts it back if its type still matches EnumType. User picks flow back through SelectionChanged
 * into SelectedEnumValue.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WELNEVEL.SystemEx.Localization.XamlMarkupExtension;

namespace WELNEVEL.SystemEx.Localization
{
    /// <summary>
    /// Display how Enum with translations.
    /// </summary>
    public class LocalizedEnumComboBox : ComboBox
    {
        #region Private fields
        /// <summary>
        /// One lock shared by every instance, guarding _selectionIndex between the coerce and
        /// change callbacks.
        /// </summary>
        private static volatile object _locker = new object();
        /// <summary>
        /// Static and shared by all combos; each entry holds a combo and its saved selection from
        /// coercion until the change callback removes it.
        /// </summary>
        private static Dictionary<object, object> _selectionIndex = new Dictionary<object, object>();
        #endregion Private fields

        #region Dependency properties
        /// <summary>
        /// Type of Enum.
        /// </summary>
        public static readonly DependencyProperty EnumTypeProperty =
            DependencyProperty.Register("EnumType",
                                         typeof(Type),
                                         typeof(LocalizedEnumComboBox),
                                         new PropertyMetadata(typeof(DayOfWeek),  // Default value
                                                              new PropertyChangedCallback(EnumTypeChangedCallback),
                                                              new CoerceValueCallback(EnumTypeCoerceCallback)),

                                         new ValidateValueCallback(EnumTypeValidateCallback));

        /// <summary>
        /// The value of the Enum type for selection.
        /// </summary>
        public static readonly DependencyProperty SelectedEnumValueProperty =
            DependencyProperty.Register("SelectedEnumValue",
                                         typeof(object),
                                         typeof(LocalizedEnumComboBox),
                                         new FrameworkPropertyMetadata(null,
                                                                       FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                       new PropertyChangedCallback(SelectedEnumValueChangedCallback)));

       
        /// <summary>
        /// Overriding the ItemsSource metadata for this type adds the coerce/change callback pair
        /// that saves and restores the selection around a list swap.
        /// </summary>
        static LocalizedEnumComboBox()
        {
            // Override of property ItemSouece
            ItemsControl.ItemsSourceProperty.OverrideMetadata(typeof(LocalizedEnumComboBox),
                  new FrameworkPropertyMetadata(null,
                                                new PropertyChangedCallback(ItemsSourceChangedCallback),
                                                new CoerceValueCallback(ItemsSourceCoerceCallback)));
        }

      /// <summary>
      /// Construcor.
      /// </summary>
        public LocalizedEnumComboBox()
        {
            // Lets a user's pick update SelectedEnumValue and, through its two-way binding, the
            // bound source.
            SelectionChanged += EnumComboBox_SelectionChanged;
        }

        /// <summary>
        /// Runs after ItemsSource already holds the new list. If replacing the list cleared the
        /// selection, SelectionChanged has already set SelectedEnumValue to null, and this step
        /// restores the saved value.
        /// </summary>
        private static void ItemsSourceChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name == "ItemsSource")
            {
                object obj1;

                lock (_locker)
                {
                    if (_selectionIndex.TryGetValue(obj, out obj1))
                    {
                        // Removed before the assignment, so the next coercion for this combo can
                        // add again. A value of an earlier EnumType is not restored.
                        _selectionIndex.Remove(obj);
                        // Example: Monday was saved and EnumType is still DayOfWeek, so Monday is
                        // restored; if EnumType is now another enum, the saved value is dropped.
                        if (obj1 == null || obj1.GetType().Equals((obj as LocalizedEnumComboBox).EnumType))
                            (obj as LocalizedEnumComboBox).SelectedEnumValue = obj1;
                    }
                }
            }
        }

        /// <summary>
        /// Coercion runs before the new ItemsSource is applied, so the current selection is saved
        /// here. It is saved only for a new list, since an unchanged one gets no change callback
        /// to take the entry back.
        /// </summary>
        private static object ItemsSourceCoerceCallback(DependencyObject obj, object o)
        {
            lock (_locker)
            {
                // Add needs no existing entry for this combo; the change callback removes it
                // before the next coercion.
                if (!ReferenceEquals(o, (obj as LocalizedEnumComboBox).ItemsSource))
                    _selectionIndex.Add(obj, ((obj as LocalizedEnumComboBox).SelectedEnumValue));
            }

            return o;
        }

        /// <summary>
        /// The callback fires only when EnumType changes, so the default DayOfWeek alone does not
        /// bind the items. Each change creates a TranslationEnumData that listens for language
        /// changes and raises PropertyChanged on Value, refreshing the names.
        /// </summary>
        private static void EnumTypeChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name == "EnumType")
            {
                (obj as ComboBox).SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Value") { Source = new TranslationEnumData((Type) e.NewValue) });
            }
        }

        private static object EnumTypeCoerceCallback(DependencyObject obj, object o)
        {
            return o;
        }

        /// <summary>
        /// Rejects null and non-enum types; WPF then throws ArgumentException from the setter.
        /// </summary>
        private static  bool EnumTypeValidateCallback(object value) 
        {
            return value != null && ((Type)value).IsEnum;
        }

        /// <summary>
        /// Boxed enum values compare by value through Equals, so setting the same value again does
        /// nothing.
        /// </summary>
        private static void SelectedEnumValueChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!object.Equals(e.NewValue, e.OldValue))
            {
                var combo = obj as LocalizedEnumComboBox;
                int index = GetEnumIndex(combo, e.NewValue, true);
                // Setting SelectedIndex raises SelectionChanged, which writes the same value back;
                // the equality check above ends that loop.
                combo.SelectedIndex = index;
            }
        }
        #endregion Dependency properties

        #region Regular properties

        /// <summary>
        /// Type of enumeration.
        /// </summary>
        public Type EnumType
        {
            get { return (Type)GetValue(EnumTypeProperty); }
            set { SetValue(EnumTypeProperty, value); }
        }

        /// <summary>
        /// Selected value of enumeration.
        /// </summary>
        public object SelectedEnumValue
        {
            get { return GetValue(SelectedEnumValueProperty); }
            set { SetValue(SelectedEnumValueProperty, value); }
        }
        #endregion Regular properties

        #region Events & Methods

        /// <summary>
        /// Finds the first Enum.GetValues position equal to value. Example: DayOfWeek.Wednesday is
        /// at index 3, so the list needs at least 4 items. Null returns -1 and clears the
        /// selection. A wrong type, a value not in the enum, or a list that is too short throws.
        /// </summary>
        private static int GetEnumIndex(LocalizedEnumComboBox combo, object value, bool throwException)
        {
            if (value == null)
                return -1;

            if (combo.Items == null)
                throw new ArgumentNullException("SelectedEnumValue", "List of items is not defined");

            if (!value.GetType().Equals(combo.EnumType))
                throw new ArgumentException("The value type doesn't match");

            Array a = Enum.GetValues(combo.EnumType);

            for (int i = 0; i < a.Length; i++)
            {
                if (a.GetValue(i).Equals(value))
                {
                    if (i < combo.Items.Count)
                    {
                        return i;
                    }
                    else
                        throw new ArgumentException("List of items is not valid for defined EnumType");
                }
            }
            throw new ArgumentException("Value is not found in list of items");
        }

        private void EnumComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Maps a position back to a value. Example: index 2 of DayOfWeek gives Tuesday. An
                // index of -1 throws IndexOutOfRangeException, which the catch turns into a null
                // selection.
                SelectedEnumValue = Enum.GetValues(EnumType).GetValue(SelectedIndex);
            }
            catch (Exception)
            {
                SelectedEnumValue = null;
            }
        }
        #endregion Events & Methods
    }
}

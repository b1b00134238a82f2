// Stand-in for the PanCardView library: CardsView shows one card at a time, the item at SelectedIndex made from ItemTemplate.
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PanCardView
{
    /// <summary>
    /// Unlike the PanCardView library, where cards are swiped with pan gestures and animated into
    /// place, this stub has no gestures or animations, so the card shown changes only when
    /// SelectedIndex, ItemsSource or ItemTemplate is set.
    /// </summary>
    public class CardsView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CardsView), null,
                propertyChanged: (b, o, n) => ((CardsView)b).Reset());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView), null,
                propertyChanged: (b, o, n) => ((CardsView)b).Reset());

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), 0, BindingMode.TwoWay,
                coerceValue: (b, v) => ((CardsView)b).Coerce((int)v),
                propertyChanged: (b, o, n) => ((CardsView)b).ShowSelected());

        /// The cards made so far, by index, so a card keeps its state when shown again.
        private readonly Dictionary<int, View> cards = new Dictionary<int, View>();
        private List<object> items = new List<object>();

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// The index of the card shown; kept within the items.
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        private int Coerce(int index)
        {
            if (items.Count == 0) return index < 0 ? 0 : index;
            return index < 0 ? 0 : index >= items.Count ? items.Count - 1 : index;
        }

        private void Reset()
        {
            items = new List<object>();
            if (ItemsSource != null)
                foreach (var item in ItemsSource) items.Add(item);
            cards.Clear();
            CoerceValue(SelectedIndexProperty);
            ShowSelected();
        }

        private void ShowSelected()
        {
            int index = SelectedIndex;
            if (index < 0 || index >= items.Count || ItemTemplate == null)
            {
                Content = null;
                return;
            }
            if (!cards.TryGetValue(index, out var card))
            {
                card = MakeCard(items[index]);
                cards[index] = card;
            }
            Content = card;
        }

        private View MakeCard(object item)
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var content = template.CreateContent();
            var view = content is ViewCell cell ? cell.View : (View)content;
            view.BindingContext = item;
            return view;
        }
    }
}

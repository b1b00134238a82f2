using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Xamarin.Forms;

namespace Views.TypedCardsView
{
  internal partial class FuncView<T>
  {
    internal FuncView(FSharpFunc<T, View> createFunc)
    {
      this.createFunc = createFunc;
    }

    /// <summary>The card's item arrives as its binding context; the card shows the item's view.</summary>
    protected override void OnBindingContextChanged()
    {
      base.OnBindingContextChanged();
      if (this.BindingContext is T item)
      {
        this.Content = this.createFunc.Invoke(item);
      }
    }
  }

  /// <summary>A cards view over items of type T, each card made by createView from its item.</summary>
  public class TypedCardsView<T> : PanCardView.CardsView
  {
    public TypedCardsView(IEnumerable<T> items, FSharpFunc<T, View> createView)
    {
      this.ItemTemplate = new DataTemplate(() => new FuncView<T>(createView));
      this.ItemsSource = new List<T>(items);
    }
  }
}

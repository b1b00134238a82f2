/*
 * Builds the class management screens: a list of class cards, a viewer for the chosen class, and
 * popups that create and rename classes. ClassesV owns one ClassesVM and stacks the list, a line
 * holder and the viewer holder. ClassWorkflows handlers, bound with bindUi, refill those holders
 * whenever their signals change, so these constructors only build the layout and wire up the
 * handlers. Child views and bindings are collected in each view's Subscriptions.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using FSUtils;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using QuestionViews;
using ViewModel.Classes;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;
using static Views.XamarinHelpers;

namespace Views.Classes
{
  public partial class ClassesV
  {
    /// <summary>
    /// The classes of an institution beside (or, on a narrow screen, above) the viewer of the class
    /// selected.
    /// </summary>
    public ClassesV(Institution inst, ServerComm.ServerComm sc, DisplayAlert displayAlert)
    {
      this.Subscriptions = new SimpleCD();
      // The one view model shared by the list, the viewer and the popups they open.
      var vm = new ClassesVM(sc, inst);
      var listV = new ClassesListV(vm, displayAlert);
      this.Subscriptions.Add(listV);
      var lineCV = new ContentView();
      var classViewerCV = new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand };
      this.StackContainer = new StackLayout { Padding = new Thickness(scale(10.0)) };
      // The order is list, then line holder, then viewer.
      AddChildren(this.StackContainer, new View[] { listV, lineCV, classViewerCV });
      // Wide means anything but a phone in portrait, so tablets and landscape phones count as
      // wide.
      ISignal<bool> isWide = SignalModule.map(FuncConvert.FromFunc<bool, bool>(p => !p), DevicePlatform.isPhoneInPortraitOrientation);
      this.Subscriptions.Add(bindUi(new ClassWorkflows.LineOrientationHandler(this, lineCV), isWide));
      // Each change of the selected class goes to ClassViewerUpdater, together with the viewer
      // holder it fills.
      this.Subscriptions.Add(bindUi(new ClassWorkflows.ClassViewerUpdater(this, sc, displayAlert, vm, classViewerCV), vm.SelectedClass));
    }
  }

  partial class ClassesListV
  {
    /// <summary>
    /// The class cards: every class of the institution for its admins, else the user's own; then the
    /// card that adds a class.
    /// </summary>
    internal ClassesListV(ClassesVM vm, DisplayAlert displayAlert)
    {
      this.Subscriptions = new SimpleCD();
      var headerL = new Labels.Header0();
      var classListCV = new ContentView();
      var msgL = new MsgLabel { IsVisible = false };
      AddChildren(this, new View[] { headerL, msgL, classListCV });
      // Pairs the institution's classes with the user's own classes in the institution. The
      // institution's classes are a result that holds either the set or an error string.
      ISignal<Tuple<FSharpResult<FSharpSet<Class>, string>, FSharpSet<Class>>> classes =
        SignalModule.map2(FuncConvert.FromFunc<FSharpResult<FSharpSet<Class>, string>, FSharpSet<Class>, Tuple<FSharpResult<FSharpSet<Class>, string>, FSharpSet<Class>>>(Tuple.Create),
          ServerComm.ServerCommData.InstClasses, ServerComm.ServerCommData.MyClassesInInst);
      // Adds whether the user is an admin, so a change in any of the three signals gives the list
      // updater a new triple.
      ISignal<Tuple<FSharpResult<FSharpSet<Class>, string>, FSharpSet<Class>, bool>> update =
        SignalModule.map2(FuncConvert.FromFunc<Tuple<FSharpResult<FSharpSet<Class>, string>, FSharpSet<Class>>, bool, Tuple<FSharpResult<FSharpSet<Class>, string>, FSharpSet<Class>, bool>>(
            (c, isAdmin) => ClassWorkflows.TupleFactory.Instance.Invoke(c.Item1, c.Item2, isAdmin)),
          classes, ServerComm.ServerCommData.IsAdmin);
      this.Subscriptions.Add(bindUi(new ClassWorkflows.ClassListUpdater(vm, displayAlert, headerL, classListCV), update));
      // The message label starts hidden and follows the view model's message result.
      this.Subscriptions.Add(msgL.BindToResultSignal(vm.ClassesMsgResult, null));
    }
  }

  /// <summary>The class cards in rows that wrap, each selecting its class when tapped.</summary>
  [Serializable]
  internal class ClassItems : FlexLayout
  {
    internal ClassItems(FSharpSet<Class> classes, ClassesVM vm, DisplayAlert displayAlert)
    {
      this.Wrap = FlexWrap.Wrap;
      this.Direction = FlexDirection.Row;
      // F# sets enumerate in sorted order, so the cards follow the set's ordering.
      ImmutableArray<ClassCard> cards = classes.Select(c => ClassWorkflows.ClassCardFactory.Instance.Invoke(c)).ToImmutableArray();
      AddChildren(this, new ClassWorkflows.ClassCardsSequence(vm, displayAlert, cards));
    }
  }

  /// <summary>The card that opens the popup for a new class.</summary>
  [Serializable]
  internal class AddClassCard : Card.Standard
  {
    internal AddClassCard(ClassesVM vm, DisplayAlert displayAlert)
    {
      this.Content = new Labels.MediumLarge { Text = "+ New class", TextColor = Palette.Red };
      // A tap runs ShowNewClassPopup with the shared view model.
      AddTapGesture(this, new ClassWorkflows.ShowNewClassPopup(vm, displayAlert));
    }
  }

  internal partial class ClassCard
  {
    internal ClassCard(Class cls)
    {
      this.Class = cls;
      // A fixed width of 350 scaled units; the wrapping FlexLayout puts as many cards on a row as
      // fit.
      this.WidthRequest = 350.0 * DevicePlatform.scaleFactor;
      this.Content = new Labels.MediumLarge { Text = cls.Name };
      // Every card starts unselected.
      this.Selected = false;
    }
  }

  partial class ClassViewerEditor
  {
    /// <summary>A class: its name with edit and delete buttons, then its members.</summary>
    internal ClassViewerEditor(Class cls, ClassesVM vm, ServerComm.ServerComm sc, DisplayAlert displayAlert)
    {
      this.Subscriptions = new SimpleCD();
      var nameL = new Labels.Header1 { Text = cls.Name };
      var editB = new StyledButton.Borderless { Text = "\uE805" };
      // Edit and delete each get a workflow that holds the class, the view model and the server
      // connection.
      AddButtonClick(editB, new ClassWorkflows.ShowClassEditorPopup(cls, vm, sc, displayAlert));
      var deleteB = new StyledButton.Borderless { Text = "\uE835" };
      AddButtonClick(deleteB, new ClassWorkflows.StartDeleteClass(cls, vm, sc, displayAlert));
      var titleRow = new StackLayout { Orientation = StackOrientation.Horizontal };
      AddChildren(titleRow, new View[] { nameL, editB, deleteB });
      // The member list gets a ClassMembersVM built from this class and the shared members view
      // model, and it is kept in Subscriptions.
      var members = new Views.Members.ClassMembersV(new ViewModel.Members.ClassMembersVM(sc, vm.MembersVM, cls), displayAlert);
      this.Subscriptions.Add(members);
      AddChildren(this, new View[] { titleRow, members });
    }
  }

  /// <summary>The popup body that renames a class.</summary>
  [Serializable]
  internal class ClassEditor : StackLayout
  {
    internal ClassEditor(Class cls, ClassesVM vm, ServerComm.ServerComm sc, DisplayAlert displayAlert)
    {
      // Starts with the current name, ready to edit.
      var newName = new Entries.Standard { Text = cls.Name };
      var msgL = new MsgLabel { IsVisible = false };
      var saveB = new SizedButton.Red { Text = "Save" };
      // The rename workflow receives the entry, the message label and the button along with the
      // class.
      AddButtonClick(saveB, new ClassWorkflows.StartRenameClass(cls, vm, sc, displayAlert, msgL, newName, saveB));
      // The popup has a title, a body holding the entry and the message, and Save beside Cancel.
      this.Children.Add(PaddedPopupPage.StandardPopup("Rename class",
        ListModule.OfArray(new View[] { newName, msgL }),
        ListModule.OfArray(new Button[] { saveB, PaddedPopupPage.PopupCancelB() })));
    }
  }

  /// <summary>The popup body that creates a class.</summary>
  [Serializable]
  internal class NewClassPopup : StackLayout
  {
    internal NewClassPopup(ClassesVM vm, DisplayAlert displayAlert)
    {
      // Starts empty and shows a placeholder.
      var newName = new Entries.Standard { Placeholder = "Class name" };
      var msgL = new MsgLabel { IsVisible = false };
      var saveB = new SizedButton.Red { Text = "Create" };
      // Unlike rename, the create workflow gets no server connection, only the view model.
      AddButtonClick(saveB, new ClassWorkflows.StartCreateClass(vm, displayAlert, msgL, newName, saveB));
      this.Children.Add(PaddedPopupPage.StandardPopup("New class",
        ListModule.OfArray(new View[] { newName, msgL }),
        ListModule.OfArray(new Button[] { saveB, PaddedPopupPage.PopupCancelB() })));
    }
  }
}

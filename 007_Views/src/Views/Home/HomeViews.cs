using System;
using System.Linq;
using EduTypes;
using FSUtils;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using QuestionViews;
using ViewModel.HomeVM;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;
using static Views.XamarinHelpers;

namespace Views.Home
{
  public partial class HomeView
  {
    /// <summary>
    /// The home page: the selected course (with its syllabus) and the other courses, the user's
    /// assignments, the items viewed lately and the introduction.
    /// </summary>
    public HomeView(ServerComm.ServerComm sc)
    {
      this.disposables = new SimpleCD();
      var vm = new CourseSelectionVM();
      this.disposables.Add(vm);
      var courseCV = new ContentView();
      var courseSelector = new HomeCardFactories.CourseSelectorBinder(courseCV, vm);
      this.disposables.Add(bindUi(courseSelector, vm.CoursesAndInitialSelectedSyllabusNumbers));
      // The subscriptions on offer arrive with the sign-in's sync, after Home is built.
      this.disposables.Add(bindUi(FSharpFunc<bool, Unit>.FromConverter(_ => courseSelector.Invoke(vm.CoursesAndInitialSelectedSyllabusNumbers.Value)), ServerComm.ServerCommData.AnyUnownedPurchasableSubs));
      var assignments = new Views.Assignments.MyAssignmentsV(sc);
      this.disposables.Add(assignments);
      var recent = new RecentItemsV(LocalDb.Dictionary.loadRecentItems());
      this.disposables.Add(recent);
      var mainFolderB = new SizedButton.Red { Text = "Browse all content", HorizontalOptions = LayoutOptions.Start };
      AddButtonClick(mainFolderB, HomeCardFactories.MainFolderNavigation.Instance);
      this.Padding = new Thickness(scale(10.0));
      this.Spacing = scale(10.0);
      AddChildren(this, new View[] { courseCV, mainFolderB, assignments.ContentHost, recent });
    }
  }

  internal partial class RecentItemsV
  {
    /// <summary>The results viewed lately (when there are two or more), else the introduction cards.</summary>
    internal RecentItemsV(FSharpList<SearchResult> searchResults)
    {
      this.disposables = new SimpleCD();
      this.searchResults = searchResults;
      AddChildren(this, SeqModule.ToList(new HomeCardFactories.RecentItemsSequence(this, null, 0, null)));
    }
  }

  /// <summary>The selected course, the other courses and, when some are on sale, the card that buys more.</summary>
  [Serializable]
  internal class CourseSelector : StackLayout
  {
    internal CourseSelector(CourseSelectionVM vm, Tuple<Tuple<CourseRecord, int>, FSharpList<Tuple<CourseRecord, int>>> casL, bool showPurchasableSubCard)
    {
      AddChildren(this, SeqModule.ToList(new HomeCardFactories.HomeCoursesViewsSequence(vm, showPurchasableSubCard, casL.Item2, casL.Item1, 0, null)));
    }
  }

  /// <summary>The selected course with a picker of its syllabuses.</summary>
  [Serializable]
  internal class SelectedCourseCard : Card.Standard
  {
    internal SelectedCourseCard(Tuple<CourseRecord, int> courseAndSyllabusNo, CourseSelectionVM vm)
    {
      CourseRecord course = courseAndSyllabusNo.Item1;
      var name = new Labels.MediumLarge { Text = course.Name };
      var picker = new Pickers.Standard { Title = "Syllabus" };
      picker.ItemsSource = ListModule.Map(new HomeCardFactories.SyllabusNameSelector(), course.SyllabusRecords).ToList();
      picker.SelectedIndex = courseAndSyllabusNo.Item2;
      var changed = new HomeCardFactories.CourseSelectionChangedHandler(vm, picker);
      picker.SelectedIndexChanged += (sender, e) => changed.Invoke(e);
      var stack = new StackLayout();
      AddChildren(stack, new View[] { name, new Labels.Standard { Text = course.Description }, picker });
      this.Content = stack;
    }
  }

  /// <summary>A picker of the user's other courses and a button that selects the one picked.</summary>
  [Serializable]
  internal class NonEmptyUnselectedCourses : Card.Standard
  {
    internal NonEmptyUnselectedCourses(FSharpList<CourseRecord> courses, CourseSelectionVM vm)
    {
      var picker = new Pickers.Standard { Title = "Course", HorizontalOptions = LayoutOptions.FillAndExpand };
      picker.ItemsSource = ListModule.Map(new HomeCardFactories.CourseNameSelector(), courses).ToList();
      picker.SelectedIndex = 0;
      var selectB = new SizedButton.White { Text = "Select" };
      AddButtonClick(selectB, new HomeCardFactories.CourseSelectionAction(courses, vm, picker));
      var row = new StackLayout { Orientation = StackOrientation.Horizontal };
      AddChildren(row, new View[] { picker, selectB });
      this.Content = row;
    }
  }

  /// <summary>A card with a label and a button that runs the action.</summary>
  [Serializable]
  internal class LabelButtonCard : Card.Standard
  {
    internal LabelButtonCard(string label, string buttonText, FSharpFunc<Unit, Unit> action)
    {
      var button = new StyledButton.White { Text = buttonText, FontFamily = DevicePlatform.SymbolFont, HorizontalOptions = LayoutOptions.End };
      AddButtonClick(button, action);
      var row = new StackLayout { Orientation = StackOrientation.Horizontal };
      AddChildren(row, new View[] { new Labels.StandardSized { Text = label, HorizontalOptions = LayoutOptions.FillAndExpand }, button });
      this.Content = row;
    }
  }
}

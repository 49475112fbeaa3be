using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Interop;
using MediaSources;
using Microsoft.Win32;
using System;

namespace CoverListView
{
    public sealed partial class ItemView : UserControl, IMediaListView
    {
        // public variables
        public ObservableCollection<MediaData> MyDataCollection { get { return _MyDataCollection; } }

        public event EventHandler<MediaEventArgs> ItemSelected;
        public event EventHandler<MediaEventArgs> ItemLaunched;
        public event EventHandler<MediaEventArgs> ItemPauseLaunched;
        public event EventHandler<MediaEventArgs> ItemButtonLaunched;
        public ListView ListViewObject { get { return listView; } }

        // Private Variables
        private ObservableCollection<MediaData> _MyDataCollection = new ObservableCollection<MediaData>();
        private Coverflow cf = null;
        private Predicate<object> filter;
        private ICollectionView view;

        /// <summary>
        /// This cache is static, so it is shared by every ItemView in the process until
        /// ClearImageCache is called.
        /// </summary>
        private static Hashtable ImageCache = new Hashtable();

        private string m_LastSortedDirection = "Ascending";
        private string m_LastSortedColumn = "Album";

        private GridLength zeroGridLength = new GridLength(0);
        private GridLength defaultGridLength = new GridLength(220);
        private DispatcherTimer scrolltimer;
        /// <summary>
        /// This is null when the list is at its normal height, false when hidden and true when
        /// maximized. RestoreListView acts only on a non-null value.
        /// </summary>
        private bool? maxListView = null;

        private bool UpdateItemChange = true;

        private BitmapImage PlayHover;
        private BitmapImage PlayAct;
        private BitmapImage PlayClicked;
        private BitmapImage PauseHover;
        private bool showPlayButtons;

        GridViewColumnHeader _lastHeaderClicked = null;
        ListSortDirection _lastDirection = ListSortDirection.Ascending;
        
        public ItemView()
        {
            InitializeComponent();

            // To Filter
            if (filter == null)
                filter = new Predicate<object>(this.FilterCallback);
            // This is the default view of MyDataCollection, the same instance that listView_Click
            // fetches again. Sorting and filtering set here therefore apply to the list shown.
            if (view == null)
                view = CollectionViewSource.GetDefaultView(listView.ItemsSource);

            //Get Default Sorting from Register
            GetLastSortedDirectionandColumn();
            // Any stored value other than "Ascending" sorts descending.
            if (LastSortedDirection == "Ascending")
                view.SortDescriptions.Add(new SortDescription(LastSortedColumn, ListSortDirection.Ascending));
            else
                view.SortDescriptions.Add(new SortDescription(LastSortedColumn, ListSortDirection.Descending));

            ((INotifyCollectionChanged)listView.Items).CollectionChanged += listView_CollectionChanged;

            #region CoverFlow
            cf = new Coverflow();
            dockTop.Children.Add(cf);
            // The cover flow is given the list so it can resolve covers from the view's current
            // order.
            cf.listView = listView;
            cf.selection_changed += this.cf_selection_changed;
            cf.selection_doubleclicked += this.cf_selection_doubleclicked;

            listView.KeyDown += gridBottom_KeyDown;
            #endregion

            #region Play Button Events
            // Navigating to buttons
            PlayAct = new BitmapImage(new Uri("pack://application:,,/CoverListView;component/Resources/PlayAct.png"));
            PlayHover = new BitmapImage(new Uri("pack://application:,,/CoverListView;component/Resources/PlayRollo.png"));
            PlayClicked = new BitmapImage(new Uri("pack://application:,,/CoverListView;component/Resources/PlayClicked.png"));
            PauseHover = new BitmapImage(new Uri("pack://application:,,/CoverListView;component/Resources/PauseRollo.png"));
            #endregion

            listviewAnimation = new GridLengthAnimation();
            // Hiding, maximizing and restoring all share one 250 ms animation. Each caller sets
            // From and To before starting it.
            listviewAnimation.Duration = TimeSpan.FromMilliseconds(250);
            listviewAnimation.Completed += new EventHandler(ListViewAnimationCompleted);

            scrolltimer = new DispatcherTimer();
            // A 5 ms interval only needs to be long enough for the list to finish its layout pass.
            scrolltimer.Interval = TimeSpan.FromMilliseconds(5);
            scrolltimer.Tick += new EventHandler(ScrollTimerTick);
            scrolltimer.Stop();
            this.CurrentViewTime = this.CurrentViewContentTime = DateTime.Now;
        }

        public string LastSortedDirection
        {
            get { return m_LastSortedDirection; }
            set { m_LastSortedDirection = value; }
        }

        public string LastSortedColumn
        {
            get { return m_LastSortedColumn; }
            set { m_LastSortedColumn = value; }
        }
        /**
         * 
         *  **** Registry Management ****
         * 
         */
        #region Registry Functions
        public void GetLastSortedDirectionandColumn()
        {
            bool subkeyexists;
            string tempregpath = "Software\\Evritra\\SimpleTap\\Add-ons\\Evritra\\EvritraMusic";
            subkeyexists = RegistryScanWrapper.OpenSubKey(RootKeys.HCU, tempregpath);
            // Nothing is read or created unless the parent key already exists. In that case the
            // field defaults stay in effect.
            if (!subkeyexists) return;
            else
            {
                RegistryScanWrapper.CloseSubKey();
                string tempregpathWithSettings = tempregpath + "\\Settings";
                subkeyexists = RegistryScanWrapper.OpenSubKey(RootKeys.HCU, tempregpathWithSettings);

                if (subkeyexists)
                {
                    LastSortedDirection = RegistryScanWrapper.GetData("SortDirection", "Ascending").ToString();
                    LastSortedColumn = RegistryScanWrapper.GetData("SortColumn", "Album").ToString();
                    RegistryScanWrapper.CloseSubKey();
                }
                else
                {
                    SetLastSortedColumn("SortColumn", "Album");
                    SetLastSortedDirection("SortDirection", "Ascending");
                }
            }
        }

        public void SetLastSortedColumn(string ColumnName, string ColValue)
        {
            bool subkeyexists;
            string tempregpath = "Software\\Evritra\\SimpleTap\\Add-ons\\Evritra\\EvritraMusic";
            subkeyexists = RegistryScanWrapper.OpenSubKey(RootKeys.HCU, tempregpath);
            if (!subkeyexists) return;
            else
            {
                RegistryScanWrapper.CloseSubKey();
                string tempregpathWithSettings = tempregpath + "\\Settings";
                // Settings is created rather than just opened, but only under a parent key that
                // already exists.
                subkeyexists = RegistryScanWrapper.CreateSubKey(RootKeys.HCU, tempregpathWithSettings);
                if (subkeyexists)
                {
                    RegistryScanWrapper.SetValue(ColumnName, ColValue, RegistryValueKind.String);
                    RegistryScanWrapper.CloseSubKey();
                }
            }
        }

        public void SetLastSortedDirection(string Direction, string DirectionValue)
        {
            bool subkeyexists;
            string tempregpath = "Software\\Evritra\\SimpleTap\\Add-ons\\Evritra\\EvritraMusic";
            subkeyexists = RegistryScanWrapper.OpenSubKey(RootKeys.HCU, tempregpath);
            if (!subkeyexists) return;
            else
            {
                RegistryScanWrapper.CloseSubKey();
                string tempregpathWithSettings = tempregpath + "\\Settings";
                subkeyexists = RegistryScanWrapper.CreateSubKey(RootKeys.HCU, tempregpathWithSettings);
                if (subkeyexists)
                {
                    RegistryScanWrapper.SetValue(Direction, DirectionValue, RegistryValueKind.String);
                    RegistryScanWrapper.CloseSubKey();
                }
            }
        }
        #endregion

        #region IMediaListView
        /// <summary>
        /// Adds a the <paramref name="value"/> item to the view.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool AddItemToView(MediaData value)
        {

            // The state is set before insertion, so the play column's DataTrigger shows the right
            // icon as soon as the row appears. Unknown matches no trigger, so no icon is shown.
            if (showPlayButtons)
                value.PlayingState = PlayingStateType.Stopped;
            else
                value.PlayingState = PlayingStateType.Unknown;
            // Items already present are skipped, so adding an item twice still raises only one Add
            // notification and one cover.
            if (!_MyDataCollection.Contains(value))
                _MyDataCollection.Add(value);

            this.CurrentViewTime = this.CurrentViewContentTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// Removes all items from the view.
        /// </summary>
        public void ClearAllItems()
        {
            // The cover flow is cleared before the collection. The Reset from Clear then finds no
            // covers left to reindex.
            cf.ClearViewport();
            _MyDataCollection.Clear();
            this.CurrentViewTime = this.CurrentViewContentTime = DateTime.Now;
        }

        /// <summary>
        /// Sets a flag to disable coverart loading.
        /// </summary>
        /// <returns></returns>
        public bool StartLoading()
        {
            return cf.startLoading();
        }

        /// <summary>
        /// Unset a flag to disable coverart loading.
        /// </summary>
        /// <returns></returns>
        public bool EndLoading()
        {
            return cf.endLoading();
        }

        /// <summary>
        /// Makes <paramref name="value"/> the current selected item.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SelectItem(MediaData value)
        {
            if (listView.Items.Contains(value))
            {
                listView.SelectedItem = value;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Launches (calls ItemLaunched event) passing the <paramref name="value"/> object.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool LaunchItem(MediaData value)
        {
            if (listView.Items.Contains(value))
            {
                listView.SelectedItem = value;
                listViewItem_MouseDoubleClick(this, null);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Launches (calls ItemLaunched event) passing a MediaData object at index <paramref name="itemIndex"/>.
        /// </summary>
        /// <param name="itemIndex"></param>
        /// <returns></returns>
        public bool LaunchItem(int itemIndex)
        {
            // A negative index is not rejected here. Only the upper bound is checked against the
            // filtered, sorted view.
            if (itemIndex < listView.Items.Count)
            {
                listView.SelectedIndex = itemIndex;
                listViewItem_MouseDoubleClick(this, null);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Removes all columns from the view.
        /// </summary>
        public void RemoveAllColumns()
        {
            if (this.listView.View != null)
            {
                GridView gridview = (GridView)this.listView.View;

                if (gridview.Columns.Count > 0)
                    gridview.Columns[gridview.Columns.Count - 1].Width = 0;

                // This removes every column strictly between the first and the last. It stops at
                // index 1 and starts one before the end, so the play column (index 0) and the buy
                // column (the last index) are kept and only collapsed to width 0. With 5 columns,
                // indexes 3, 2 and 1 are removed.
                for (int i = gridview.Columns.Count - 2; i > 0; i--)
                    gridview.Columns.RemoveAt(i);

                gridview.Columns[0].Width = 0;
            }
            showPlayButtons = false;
        }

        /// <summary>
        /// Adds a play button column to this view. Useful in a playlist listview.
        /// Not to be used with <c>AddColumnToView</c>.
        /// </summary>
        /// <param name="width"></param>
        public void AddPlayButtonColumnToView(int width)
        {
            AddPlayButtonColumnToView(width, true);
        }

        /// <summary>
        /// Adds a play button column to this view. Useful in a playlist listview.
        /// Not to be used with <c>AddColumnToView</c>.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="alwaysShowPlayButtons">Show play buttons all the time or when the item is mouseover'ed </param>
        public void AddPlayButtonColumnToView(int width, bool alwaysShowPlayButtons)
        {
            if (alwaysShowPlayButtons)
                this.showPlayButtons = true;
            else
                this.showPlayButtons = false;

            GridView gridview = (GridView)this.listView.View;
            // The play column is assumed to be at index 0, as declared in the XAML. A view
            // replaced or emptied elsewhere would not have it.
            gridview.Columns[0].Width = width;
        }

        /// <summary>
        /// Adds a buy column.
        /// </summary>
        /// <param name="width"></param>
        public void AddBuyButtonColumnToView(int width)
        {
            GridView gridview = (GridView)this.listView.View;
            // The buy column is assumed to be the last column of the GridView. AddColumnToView
            // keeps that true by inserting before it.
            gridview.Columns[gridview.Columns.Count - 1].Width = width;
        }

        /// <summary>
        /// Adds a column to this view.
        /// </summary>
        /// <param name="field"> <see cref="MediaData"/> attribute name to bind to the column. Column header will be set so same as <paramref name="field"/></param>
        /// <param name="width">Width of the column in pixels(?).</param>
        public void AddColumnToView(string field, int width)
        {
            GridView gridview;
            // new code to handle adding of views to a listview without a GridView
            if (this.listView.View == null)
            {
                gridview = new GridView();
                gridview.AllowsColumnReorder = true;
                this.listView.View = gridview;
            }
            else
                gridview = (GridView)this.listView.View;

            GridViewColumn c = new GridViewColumn();
            c.DisplayMemberBinding = new Binding() {Path = new PropertyPath(field) };
            c.Header = field;
            c.Width = width;
            // The new column goes in just before the last column, so the buy column always
            // stays at the end. On a GridView created just above, with no columns, it goes in
            // at index 0.
            gridview.Columns.Insert(Math.Max(gridview.Columns.Count - 1, 0), c);
        }

        /// <summary>
        /// Removes the current search filter.
        /// </summary>
        public void ClearSearch()
        {
            view.Filter = null;
            search = null;
            this.CurrentViewTime = this.CurrentViewContentTime = DateTime.Now;
        }

        /// <summary>
        /// Sets the filter string. Call this function again to clear the filter.
        /// </summary>
        /// <param name="value">Search string.</param>
        /// <returns></returns>
        public bool SetSearch(String value)
        {
            search = value;
            // A null or empty string removes the filter instead of matching every item.
            if (search == null || search.Length == 0)
                ClearSearch();
            else
                view.Filter = filter;
            // The filter changes which items are visible, so the cover indexes are recomputed to
            // keep the covers in step with the list.
            cf.updateImageIndexes();

            this.CurrentViewTime = this.CurrentViewContentTime = DateTime.Now;
            // Returns true when the search ended up cleared, and false when a filter is active.
            return (view.Filter == null);
        }

        // These next two can have animations.
        private String search;
        private UIElement extralistViewContent;
        private GridLengthAnimation extraAnimation;

        /// <summary>
        /// Adds extra content next to current view, to the right.
        /// </summary>
        /// <param name="control"></param>
        public void AddExtraContentToListView(UIElement control)
        {
            if (extraAnimation == null)
            {
                extraAnimation = new GridLengthAnimation();
                extraAnimation.Duration = TimeSpan.FromMilliseconds(250);
                extraAnimation.Completed += new EventHandler(ExtraAnimationCompleted);
            }

            if (extralistViewContent != null)
            {
                gridBottom.Children.Remove(extralistViewContent);
                extralistViewContent = null;
            }
            extralistViewContent = control;
            Grid.SetColumn(control, 1);
            gridBottom.Children.Add(control);

            // The panel opens from its current width to 220 over 250 ms, so new content given
            // while it is open or closing keeps it open.
            extraAnimation.From = extraContentColumn.Width;
            extraAnimation.To = defaultGridLength;
            extraContentColumn.BeginAnimation(ColumnDefinition.WidthProperty, extraAnimation);
        }

        /// <summary>
        /// Removes any extra content being shown.
        /// </summary>
        public void RemoveExtraContentFromListView()
        {
            // Closing starts from the current width, so it animates smoothly even if it interrupts
            // an opening.
            extraAnimation.From = extraContentColumn.Width;
            extraAnimation.To = zeroGridLength;
            extraContentColumn.BeginAnimation(ColumnDefinition.WidthProperty, extraAnimation);
        }

        // this is an animation complete handler, to set the width to the required value.
        private void ExtraAnimationCompleted(object sender, EventArgs e)
        {
            // Showing the extra view!
            if (extraContentColumn.Width != zeroGridLength)
            {
                // This fixes the final width as a local value and removes the animation. Otherwise
                // the animation's hold would keep overriding later width changes.
                extraContentColumn.Width = defaultGridLength;
                extraContentColumn.BeginAnimation(ColumnDefinition.WidthProperty, null);
            }
            // Hiding extra view.
            else
            {
                // Remove extra content and the ref to it
                gridBottom.Children.Remove(extralistViewContent);
                extralistViewContent = null;
            }

        }

        private GridLength listviewGridLength;
        private GridLengthAnimation listviewAnimation;

        public void HideListView()
        {
            // The current height is remembered so RestoreWidth can animate back to it.
            listviewGridLength = listviewContentRow.Height;
            listviewAnimation.From = listviewGridLength;
            listviewAnimation.To = zeroGridLength;
            maxListView = false;
            listviewContentRow.BeginAnimation(RowDefinition.HeightProperty, listviewAnimation);
        }

        public void RestoreWidth()
        {
            // This animates the list back to the height HideListView remembered and resets
            // maxListView.
            listviewAnimation.From = zeroGridLength;
            listviewAnimation.To = listviewGridLength;
            maxListView = null;
            listviewContentRow.BeginAnimation(RowDefinition.HeightProperty, listviewAnimation);
        }

        public void RestoreListView()
        {
            if (maxListView.HasValue)
            {
                if (maxListView.Value)
                    listviewAnimation.From = new GridLength(gridCoverList.ActualHeight);
                else
                    listviewAnimation.From = zeroGridLength;

                listviewAnimation.To = new GridLength(40, GridUnitType.Star);
                maxListView = null;
                listviewContentRow.BeginAnimation(RowDefinition.HeightProperty, listviewAnimation);
            }
        }

        public void MaximizeListView()
        {
            listviewGridLength = new GridLength(40, GridUnitType.Star);
            listviewAnimation.From = listviewGridLength;
            listviewAnimation.To = new GridLength(gridCoverList.ActualHeight);
            maxListView = true;
            listviewContentRow.BeginAnimation(RowDefinition.HeightProperty, listviewAnimation);
        }

        private void ListViewAnimationCompleted(object sender, EventArgs e)
        {
                // Assigning the animated value as the local value and then removing the animation
                // keeps the final height. It also lets later changes take effect instead of being
                // held by the animation.
                listviewContentRow.Height = listviewContentRow.Height;
                listviewContentRow.BeginAnimation(RowDefinition.HeightProperty, null);
        }

        // Playback related functions
        /// <summary>
        /// (Workflow only) Displaying now playing time
        /// </summary>
        public DateTime CurrentViewTime { get; set; }

        /// <summary>
        /// (Workflow only) Displaying content playback time
        /// </summary>
        public DateTime CurrentViewContentTime { get; set; }

        /// <summary>
        /// (Workflow only) Is playlist?
        /// </summary>
        public Boolean CurrentViewIsPlaylist { get; set; }

        /// <summary>
        /// Sets the play state.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="state"></param>
        public void SetItemPlayingState(MediaData value, PlayingStateType state)
        {
            int currentIndex = _MyDataCollection.IndexOf(value);
            if (currentIndex >= 0)
            {
                if (showPlayButtons == false
                    && state != PlayingStateType.Playing
                    && state != PlayingStateType.Paused)
                    _MyDataCollection[currentIndex].PlayingState = PlayingStateType.Unknown;
                else
                    _MyDataCollection[currentIndex].PlayingState = state;

                // Every other item goes back to the state AddItemToView gives a new item, so at
                // most one item shows a playing or paused state at a time.
                for (int i = 0; i < _MyDataCollection.Count; i++)
                {
                    if (i != currentIndex)
                    {
                        if (showPlayButtons)
                            _MyDataCollection[i].PlayingState = PlayingStateType.Stopped;
                        else
                            _MyDataCollection[i].PlayingState = PlayingStateType.Unknown;
                    }
                }
            }
        }

        /// <summary>
        /// Get item at specified index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public MediaData GetItem(int index)
        {
            // Only the upper bound is checked. The index refers to the sorted and filtered view,
            // not to MyDataCollection.
            if (index < listView.Items.Count)
                return (MediaData)listView.Items[index];
            return null;
        }

        /// <summary>
        /// Get the next item after the current index
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public MediaData GetNextItem(MediaData value)
        {
            int nextIndex = listView.Items.IndexOf(value);
            if (nextIndex >= 0)
            {
                // On the last item the index is reset to -1 so that the pre-increment wraps to the
                // first item. Playback therefore cycles instead of stopping. This returns null
                // only when the item is not in the view.
                if (nextIndex >= (listView.Items.Count)-1)
                    nextIndex = -1;
                return (MediaData)listView.Items[++nextIndex];
            }
            else
                return null;
        }

        /// <summary>
        /// Get the previous item after the current index
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public MediaData GetPreviousItem(MediaData value)
        {
            int previousIndex = listView.Items.IndexOf(value);
            if (previousIndex >= 0)
            {
                // On the first item the index is set to Count so that the pre-decrement wraps to
                // the last item.
                if (previousIndex <= 0)
                    previousIndex = listView.Items.Count;
                return (MediaData)listView.Items[--previousIndex];
            }
            else
                return null;
        }

        /// <summary>
        /// Set/Read CoverFlow Background
        /// </summary>
        public Brush CoverBackground
        {
            get { return dockTop.Background; }
            set { dockTop.Background = value; }
        }

        /// <summary>
        /// Adds an element to the cover flow panel
        /// </summary>
        public Int32 Add(UIElement element)
        {
            return cf.Children.Add(element);
        }

        /// <summary>
        /// Removes an element from the cover flow panel
        /// </summary>
        public void Remove(UIElement element)
        {
            cf.Children.Remove(element);
        }

        /// <summary>
        /// Sets keyboard focus to the cover flow panel
        /// </summary>
        public void SetFocusOnCoverFlow()
        {
            cf.Focus();
        }

        /// <summary>
        /// Is the mouse inside the cover flow panel?
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool IsMouseInsideCoverFlow(MouseEventArgs e)
        {
            // The test uses strict comparisons, so a point on the cover flow's edge counts as
            // outside.
            if ((e.GetPosition(cf).X > 0) &&
                (e.GetPosition(cf).Y > 0) &&
                (e.GetPosition(cf).X < cf.ActualWidth) &&
                (e.GetPosition(cf).Y < cf.ActualHeight))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Update the covers in the coverflow if the listview's items changes or
        /// when the current coverflow item changes.
        /// </summary>
        /// <param name="update"></param>
        /// <returns></returns>
        public bool UpdateOnItemChange(bool update)
        {
            UpdateItemChange = update;
            if (UpdateItemChange) return cf.updateImageIndexes();
            else return true;
        }

        /// <summary>
        /// (Workflow only) Select Next Item in the List View
        /// </summary>
        public MediaData SelectNextItem()
        {
            return SelectNextItem(null);
        }

        /// <summary>
        /// (Workflow only) Select Next Item in the List View with the Current Item.
        /// </summary>
        /// <param name="currentItem">Current Item</param>
        public MediaData SelectNextItem(MediaData currentItem)
        {
            if (currentItem != null)
                this.listView.SelectedItem = currentItem;
            // Unlike GetNextItem, this does not wrap. It returns null at the end of the list and
            // leaves the selection there.
            if (this.listView.SelectedIndex < this.listView.Items.Count - 1)
            {
                this.listView.SelectedIndex++;
                return (MediaData)this.listView.SelectedItem;
            }
            return null;
        }

        /// <summary>
        /// (Workflow only) Select Previous Item in the List View
        /// </summary>
        public MediaData SelectPreviousItem()
        {
            return SelectPreviousItem(null);
        }

        /// <summary>
        /// (Workflow only) Select Previous Item in the List View with the Current Item.
        /// </summary>
        /// <param name="currentItem">Current Item</param>
        public MediaData SelectPreviousItem(MediaData currentItem)
        {
            if (currentItem != null)
                this.listView.SelectedItem = currentItem;
            // Returns null on the first item or when nothing is selected (SelectedIndex -1),
            // without wrapping.
            if (this.listView.SelectedIndex > 0)
            {
                this.listView.SelectedIndex--;
                return (MediaData)this.listView.SelectedItem;
            }
            return null;
        }

        /// <summary>
        /// (Workflow only)
        /// </summary>
        public System.Windows.Controls.ItemCollection ItemsInView { get { return listView.Items; } }
        #endregion

        #region Static Methods

        /// <summary>
        /// Clears the image cache. That way in case where a dll is used repeatedly(when clicking mediaexp 5-10 times or restarting pc 5 times), we'll
        /// get the changes that the user made when he rips a new cd for example.
        /// </summary>
        public static void ClearImageCache()
        {
            ImageCache.Clear();
        }

        /// <summary>
        /// Fetches an image, given its name if it exists in the cache.
        /// <param name="imageName">The name of the directory that the image is in.</param>
        /// </summary>
        public static object GetImageFromCache(String imageName)
        {
            if (!String.IsNullOrEmpty(imageName))
                return ImageCache[imageName];
            else
                return null;
        }

        /// <summary>
        /// Adds an image, given its name and its BitmapImage.
        /// <param name="imageName">The name of the directory that the image is in.</param>
        /// <param name="img_source">BitmapImage object.</param>
        /// </summary>
        public static void AddImageToCache(String imageName, Object img_source)
        {
            if (null != imageName)
            {
                // An existing entry is never replaced. Clearing the cache is the only way to pick
                // up a new image under the same name.
                if (null == ImageCache[imageName])
                    ImageCache.Add(imageName, img_source);
            }
        }

        /// <summary>
        /// Returns the default image.
        /// </summary>
        public static ImageSource DefaultImage
        {
            get
            {
                // The default image is built once and shared. It is decoded to 256x256 from a JPEG
                // copy of the embedded resource.
                if (Default_Image == null)
                {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    CoverListView.Properties.Resources.GenericMusicLg.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    Default_Image = new BitmapImage();
                    Default_Image.BeginInit();

                    Default_Image.DecodePixelWidth = 256;
                    Default_Image.DecodePixelHeight = 256;
                    Default_Image.CreateOptions = BitmapCreateOptions.None;
                    Default_Image.CacheOption = BitmapCacheOption.Default;
                    // This uses a fresh stream over a copy of the bytes, so the image does not
                    // read from the stream that the Save above left at its end.
                    Default_Image.StreamSource = new MemoryStream(ms.ToArray());
                    Default_Image.EndInit();                
                }
                return Default_Image;
            }
        }
        #endregion

        #region Static Variables
        private static BitmapImage Default_Image;
        #endregion

        #region Event Handlers
        // When the collection changes, we want the cover flow to be updated as well. So we'll loop through the
        // collection and update as neccessary.
        void listView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When updates are switched off through UpdateOnItemChange, adds are not forwarded to
            // the cover flow. Re-enabling them calls updateImageIndexes to resynchronise.
            if (UpdateItemChange == false) return;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (MediaData image in e.NewItems)
                {
                    cf.addImage(image);
                }
            }
            // So far, the only place to hit this point is a new search.
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                cf.updateImageIndexes();
            }
        }

        // Applies a filter using the query string on album, artist, title and genre.
        private bool FilterCallback(object item)
        {
            // This is only installed while search is non-empty (see SetSearch), so search is not
            // null here. The match is a case-insensitive substring test using the current culture,
            // and null fields never match.
            MediaData data = (MediaData)item;
            bool albumMatch = false, artistMatch = false, titleMatch = false, genreMatch = false;
            if (data.Album != null)
                albumMatch = data.Album.ToUpper(CultureInfo.CurrentCulture).Contains(search.ToUpper(CultureInfo.CurrentCulture));
            if (data.Artist != null)
                artistMatch = data.Artist.ToUpper(CultureInfo.CurrentCulture).Contains(search.ToUpper(CultureInfo.CurrentCulture));
            if(data.Title != null)
                titleMatch = data.Title.ToUpper(CultureInfo.CurrentCulture).Contains(search.ToUpper(CultureInfo.CurrentCulture));
            if (data.Genre != null)
                genreMatch = data.Genre.ToUpper(CultureInfo.CurrentCulture).Contains(search.ToUpper(CultureInfo.CurrentCulture));
            return albumMatch || artistMatch || titleMatch || genreMatch;
        }

        /// <summary>
        /// ItemView's event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // ItemLaunched is raised once per selected item, with that item. LaunchItem calls this
            // with a null event argument.
            for (int i = 0; i < listView.SelectedItems.Count; i++)
            {
                if (ItemLaunched != null)
                    ItemLaunched(this, new MediaEventArgs() { Item = (MediaData)listView.SelectedItems[i] });
            }
        }

        /// <summary>
        /// What to do when list view selection changes?
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listView.SelectedItems.Count > 0)
            {
                // The cover flow is moved to the cover recorded for this item, so list and covers
                // stay aligned.
                cf.animateTo(((MediaData)listView.SelectedItem).CoverFlowIndex);
                if (ItemSelected != null)
                    ItemSelected(this, new MediaEventArgs() { Item = (MediaData)listView.SelectedItem });
            }
        }

        private void scrollSelectedItemIntoView()
        {
            if (listView.SelectedIndex != -1)
            {
                // This scrolls half a page past the selection first, clamped to the last item, so
                // that the later ScrollIntoView on the selected item leaves it in the middle of the
                // viewport. With 11 rows and the selection at index 5, it scrolls to index 10 first.
                int pgup = listView.SelectedIndex + num_listview_rows / 2;
                if (pgup >= listView.Items.Count)
                    pgup = listView.Items.Count - 1;

                listView.ScrollIntoView(listView.Items[pgup]);

                //position selected item into the middle of the list
                scrolltimer.Start();
            }
        }

        public void ScrollItemIntoView(object item)
        {
            listView.SelectedItem = item;
            scrollSelectedItemIntoView();
        }

        private void cf_selection_changed(object image_clicked, EventArgs e)
        {
            listView.SelectedItem = image_clicked;
            scrollSelectedItemIntoView();
        }
        void ScrollTimerTick(object sender, EventArgs e)
        {
            // This is a one-shot timer. It is stopped on its first tick so each Start produces
            // exactly one scroll.
            scrolltimer.Stop();
            if (listView.SelectedIndex != -1)
                listView.ScrollIntoView(listView.SelectedItem);
        }

        private void cf_selection_doubleclicked(object image_clicked, EventArgs e)
        {
            listView.SelectedItem = image_clicked;
            listView.ScrollIntoView(listView.SelectedItem);
            if (ItemLaunched != null)
                ItemLaunched(this, new MediaEventArgs() { Item = (MediaData)image_clicked });

        }

        private void gridBottom_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the left and right keys are passed to the cover flow. Up and down stay with the
            // list.
            if (e.Key == Key.Right || e.Key == Key.Left)
            {
                cf.OnKeyDown(sender, e);
            }
        }

        #region Events to Do Sorting
        void listView_Click(object sender, RoutedEventArgs e)
        {
           
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            ListSortDirection direction;
            string directionName;

            if (headerClicked != null)
            {
                // Clicks on the padding header after the last column are ignored, since it has no
                // column to sort by.
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    // A new header always starts ascending. Clicking the same header again toggles
                    // the direction.
                    if (headerClicked != _lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                        directionName = "Ascending";
                    }
                    else
                    {
                        if (_lastDirection == ListSortDirection.Ascending)
                        {
                            direction = ListSortDirection.Descending;
                            directionName = "Descending"; 
                        }
                        else
                        {
                            direction = ListSortDirection.Ascending;
                            directionName = "Ascending"; 
                        }
                    }

                    

                    ICollectionView dataView = CollectionViewSource.GetDefaultView(listView.ItemsSource);

                    dataView.SortDescriptions.Clear();
                    string header = (string)headerClicked.Column.Header;
                    // The clicked column's header text doubles as the sort property path, so a
                    // header must match a MediaData property name. AddColumnToView keeps them
                    // equal. Artist, Album and Track follow as tie-breakers, all in the same
                    // direction as the clicked column.
                    dataView.SortDescriptions.Add(new SortDescription(header, direction));
                    dataView.SortDescriptions.Add(new SortDescription("Artist", direction));
                    dataView.SortDescriptions.Add(new SortDescription("Album", direction));
                    dataView.SortDescriptions.Add(new SortDescription("Track", direction));
                    dataView.Refresh();
                    if (direction == ListSortDirection.Ascending)
                        headerClicked.Column.HeaderTemplate =
                            Resources["HeaderTemplateArrowUp"] as DataTemplate;
                    else
                        headerClicked.Column.HeaderTemplate =
                            Resources["HeaderTemplateArrowDown"] as DataTemplate;

                    // Remove arrow from previously sorted header  
                    if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
                    {
                        _lastHeaderClicked.Column.HeaderTemplate = null;
                    }
                    _lastHeaderClicked = headerClicked;
                    _lastDirection = direction;
                    this.CurrentViewTime = DateTime.Now;

                    SetLastSortedColumn("SortColumn", _lastHeaderClicked.Column.Header.ToString());
                    // The first argument is used only as the registry value name, so this writes
                    // the "SortDirection" value even though the method is named for the column. On
                    // the next start, GetLastSortedDirectionandColumn reads both values back.
                    SetLastSortedColumn("SortDirection", directionName);
                }
            }
        }
        #endregion
        #endregion

        #region MouseEvent Handlers
        //Hot-spot for playing item
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = PlayHover;
        }
        /// <summary>
        /// The play image shows the hover picture while the pointer is over it and reverts when the
        /// pointer leaves.
        /// </summary>
        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = PlayAct;
        }
        private void ImagePlaying_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = PauseHover;
        }
        private void ImagePlaying_MouseLeave(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = PlayClicked;
        }
        private void ImagePaused_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = PlayHover;
        }
        private void ImagePaused_MouseLeave(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = PlayClicked;
        }
        #endregion

        #region Private functions
        private static ListViewItem FindOwningListViewItem(object obj)
        {
            DependencyObject objDep = (DependencyObject)obj;
            ListViewItem itemContainer = objDep as ListViewItem;
            // This walks up the visual tree from the clicked element to its row container. It
            // returns null when the element is not inside a ListViewItem, for example a header.
            while ((objDep != null) && (itemContainer == null))
            {
                objDep = VisualTreeHelper.GetParent(objDep);
                if (objDep != null)
                    itemContainer = objDep as ListViewItem;
                else
                    itemContainer = null;
            }
            return itemContainer;
        }

        // Event Raiser : Launches the item
        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ItemLaunched != null)
            {
                // Find the owning ListViewItem:
                ListViewItem itemContainer = FindOwningListViewItem(e.OriginalSource);

                if (itemContainer != null)
                {
                    // The row's content is the MediaData bound to it, so the event carries the
                    // track whose button was clicked.
                    ItemLaunched(this, new MediaEventArgs() { Item = (MediaData)itemContainer.Content });
                }
            }
        }

        // Event Raiser : Pauses the item

        private void ImagePlaying_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ItemPauseLaunched != null)
            {
                // Find the owning ListViewItem:
                ListViewItem itemContainer = FindOwningListViewItem(e.OriginalSource);

                if (itemContainer != null)
                {
                    ItemPauseLaunched(this, new MediaEventArgs() { Item = (MediaData)itemContainer.Content });
                }
            }
        }

        // Event Raiser : Shows the location of the item.
        private void listView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Find the owning ListViewItem:
            ListViewItem itemContainer = FindOwningListViewItem(e.OriginalSource);

            if (itemContainer != null)
                MessageBoxRightToLeft.Show(((MediaData)itemContainer.Content).File, "Location", MessageBoxButton.OK,
        MessageBoxImage.Asterisk, MessageBoxResult.OK);
        }

        // Event Raiser : Buys the item
        private void ButtonBuy_Click(object sender, RoutedEventArgs e)
        {
            if (ItemButtonLaunched != null)
            {
                // Find the owning ListViewItem:
                ListViewItem itemContainer = FindOwningListViewItem(e.OriginalSource);

                if (itemContainer != null)
                {
                    // The buy button sits inside the row template, so the track is found from its
                    // owning row.
                    ItemButtonLaunched (this, new MediaEventArgs() { Item = (MediaData)itemContainer.Content });
                }
            }
        }

        // event raiser: Show File Location upon right click
        private void listView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ListViewItem listViewItem = (ListViewItem)sender;
            if (listViewItem.Content != null)
            {
                if (listViewItem.ContextMenu == null)
                    listViewItem.ContextMenu = new ContextMenu();

                // The menu is rebuilt on every opening so it always names the row's current file.
                listViewItem.ContextMenu.Items.Clear();
                //init the menu items
                MenuItem menuItem = new MenuItem();
                try
                {
                    // FileInfo throws ArgumentException for malformed paths, and then the raw path
                    // is shown instead of the file name.
                    FileInfo fi = new FileInfo(((MediaData)listViewItem.Content).File);
                    menuItem.Header = fi.Name;
                }
                catch (ArgumentException)
                {
                    menuItem.Header = ((MediaData)listViewItem.Content).File;
                }
                menuItem.Click += new RoutedEventHandler(ContextMenu_Click);
                menuItem.CommandParameter = listViewItem.Content;
                listViewItem.ContextMenu.Items.Add(menuItem);
                listViewItem.ContextMenu.IsOpen = true;
            }
        }

        // event handler right click : Shows the file location
        private void ContextMenu_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            MediaData track = item.CommandParameter as MediaData;
            if (track != null)
                 MessageBoxRightToLeft.Show(track.File, "Location", MessageBoxButton.OK,
        MessageBoxImage.Asterisk, MessageBoxResult.OK);
        }

        int num_listview_rows = 0;
        private void listView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The row count assumes rows of about 25 pixels, minus one for the header. A 300-pixel
            // list gives 300 / 25 - 1 = 11 rows.
            num_listview_rows = (int)(listView.ActualHeight / 25) - 1;
            if (num_listview_rows < 0)
                num_listview_rows = 1;
        }

        private bool mouseMoveHooked = false;
        private Point startDragPoint;
        private void listView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (mouseMoveHooked == true && e.LeftButton == MouseButtonState.Pressed)
            {
                // The drag starts only after the pointer has moved past the system drag threshold
                // from the button-down point, so ordinary clicks still select.
                Vector dragDifference = startDragPoint - e.GetPosition(null);

                if ((Math.Abs(dragDifference.X) > SystemParameters.MinimumHorizontalDragDistance) ||
                    (Math.Abs(dragDifference.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    ListViewItem itemContainer = FindOwningListViewItem(e.OriginalSource);
                    if (itemContainer != null)
                    {
                        // The format name "MediaData" is what a drop target must ask for to get
                        // the track back.
                        DataObject data = new DataObject("MediaData", ((MediaData)itemContainer.Content));

                        // DoDragDrop blocks until the drop finishes. The handler is then detached,
                        // so one button press starts at most one drag.
                        DragDrop.DoDragDrop(itemContainer, data, DragDropEffects.Move);
                        if (mouseMoveHooked == true)
                        {
                            mouseMoveHooked = false;
                            listView.PreviewMouseMove -= listView_PreviewMouseMove;
                        }
                    }
                }
            }
        }

        private void listView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The move handler is attached only while the left button is down and is detached on
            // button-up or after a drag. This keeps mouse moves without a press from doing drag
            // work.
            listView.PreviewMouseMove += listView_PreviewMouseMove;
            mouseMoveHooked = true;
            startDragPoint = e.GetPosition(null);
        }

        private void listView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mouseMoveHooked == true)
            {
                mouseMoveHooked = false;
                listView.PreviewMouseMove -= listView_PreviewMouseMove;
            }
        }
        #endregion
    }
}

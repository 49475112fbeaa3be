// Stand-in for the host program's MediaSources assembly: the view as the host drives it.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MediaSources
{
    public interface IMediaListView
    {
        event EventHandler<MediaEventArgs> ItemSelected;
        event EventHandler<MediaEventArgs> ItemLaunched;
        event EventHandler<MediaEventArgs> ItemPauseLaunched;
        event EventHandler<MediaEventArgs> ItemButtonLaunched;

        bool AddItemToView(MediaData value);
        void ClearAllItems();
        bool StartLoading();
        bool EndLoading();
        bool SelectItem(MediaData value);
        bool LaunchItem(MediaData value);
        bool LaunchItem(int itemIndex);
        void RemoveAllColumns();
        void AddPlayButtonColumnToView(int width);
        void AddPlayButtonColumnToView(int width, bool alwaysShowPlayButtons);
        void AddBuyButtonColumnToView(int width);
        void AddColumnToView(string field, int width);
        void ClearSearch();
        bool SetSearch(String value);
        void AddExtraContentToListView(UIElement control);
        void RemoveExtraContentFromListView();
        void HideListView();
        void RestoreWidth();
        void RestoreListView();
        void MaximizeListView();
        DateTime CurrentViewTime { get; set; }
        DateTime CurrentViewContentTime { get; set; }
        Boolean CurrentViewIsPlaylist { get; set; }
        void SetItemPlayingState(MediaData value, PlayingStateType state);
        MediaData GetItem(int index);
        MediaData GetNextItem(MediaData value);
        MediaData GetPreviousItem(MediaData value);
        Brush CoverBackground { get; set; }
        Int32 Add(UIElement element);
        void Remove(UIElement element);
        void SetFocusOnCoverFlow();
        bool IsMouseInsideCoverFlow(MouseEventArgs e);
        bool UpdateOnItemChange(bool update);
        MediaData SelectNextItem();
        MediaData SelectNextItem(MediaData currentItem);
        MediaData SelectPreviousItem();
        MediaData SelectPreviousItem(MediaData currentItem);
        ItemCollection ItemsInView { get; }
    }
}

// Stand-in for the host program's MediaSources assembly: the item the host hands to the view.
using System;
using System.ComponentModel;

namespace MediaSources
{
    public enum PlayingStateType
    {
        Unknown,
        Stopped,
        Playing,
        Paused
    }

    public class MediaData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Album { get; set; }
        public string Artist { get; set; }
        public string Title { get; set; }
        public string Genre { get; set; }
        public string File { get; set; }
        public int Track { get; set; }
        public int CoverFlowIndex { get; set; }

        /// <summary>
        /// Raises PropertyChanged, so the play column's icons follow the state.
        /// </summary>
        public PlayingStateType PlayingState
        {
            get { return m_playingState; }
            set
            {
                if (m_playingState == value) return;
                m_playingState = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PlayingState"));
            }
        }

        private PlayingStateType m_playingState;
    }

    public class MediaEventArgs : EventArgs
    {
        public MediaData Item { get; set; }
    }
}

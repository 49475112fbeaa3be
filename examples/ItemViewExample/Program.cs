/*
 * Builds a WPF window whose only content is an ItemView and drives it through IMediaListView, as a
 * host would. Columns are added first. Then every .mp3 and .wma file under the folder named by the
 * first argument is handed over between StartLoading and EndLoading. Last, the item events are
 * answered by changing playing states or the window title, and the application runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using CoverListView;
using MediaSources;

namespace ItemViewExample
{
    /// <summary>
    /// Does a host's part: fills an ItemView with the music files under the folder given as the
    /// first argument and answers its events.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// WPF needs its UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application app = new Application();
            Window window = new Window() { Title = "ItemView" };
            ItemView itemView = new ItemView();
            IMediaListView view = itemView;
            window.Content = itemView;

            view.AddPlayButtonColumnToView(20);
            foreach (string field in new string[] { "Title", "Artist", "Album", "Track", "Genre" })
                view.AddColumnToView(field, 150);
            view.AddBuyButtonColumnToView(50);

            view.StartLoading();
            if (args.Length > 0 && Directory.Exists(args[0]))
            {
                // Every subfolder at any depth comes first, then the given folder itself.
                foreach (string folder in Directory.GetDirectories(args[0], "*", SearchOption.AllDirectories).Concat(new string[] { args[0] }))
                {
                    string[] files = Directory.GetFiles(folder, "*.mp3").Concat(Directory.GetFiles(folder, "*.wma")).OrderBy(f => f).ToArray();
                    for (int i = 0; i < files.Length; i++)
                    {
                        // Tags come from the path alone. For Music\Band\Record\b.wma sorted after
                        // a.mp3, Title is b, Album is Record, Artist is Band and Track is 2, its
                        // rank in that folder's sorted list.
                        view.AddItemToView(new MediaData()
                        {
                            File = files[i],
                            Title = Path.GetFileNameWithoutExtension(files[i]),
                            Album = Path.GetFileName(folder),
                            Artist = Path.GetFileName(Path.GetDirectoryName(folder)),
                            Track = i + 1
                        });
                    }
                }
            }
            view.EndLoading();

            view.ItemLaunched += (sender, e) => view.SetItemPlayingState(e.Item, PlayingStateType.Playing);
            // Playing becomes Paused, and any other state becomes Playing.
            view.ItemPauseLaunched += (sender, e) => view.SetItemPlayingState(e.Item,
                e.Item.PlayingState == PlayingStateType.Playing ? PlayingStateType.Paused : PlayingStateType.Playing);
            view.ItemButtonLaunched += (sender, e) => window.Title = e.Item.Title;
            view.ItemSelected += (sender, e) => window.Title = e.Item.Title;

            app.Run(window);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using MediaSources;

namespace CoverListView
{
    /// <summary>
    /// The cover flow above the list: one cover an item of listView.Items, in the list's order,
    /// drawn in a Viewport3D with the current cover in front and the others turned to the sides.
    /// The host's own elements added to Children are drawn over the covers.
    /// </summary>
    public class Coverflow : Grid
    {
        // public variables
        public ListView listView;
        public event EventHandler selection_changed;
        public event EventHandler selection_doubleclicked;

        // Private Variables
        private class Cover
        {
            public MediaData item;
            public ModelVisual3D visual;
            public DiffuseMaterial material;
            public AxisAngleRotation3D rotation;
            public TranslateTransform3D position;
        }

        private List<Cover> covers = new List<Cover>();
        private Viewport3D viewport = new Viewport3D();
        private ModelVisual3D coverGroup = new ModelVisual3D();
        private MeshGeometry3D square;
        private int m_currentIndex = 0;
        private bool m_loading = false;

        // Where the covers stand: the front one at the origin, the first side ones SideOffset from
        // it, each further one Spacing more, all turned by SideAngle and set back by SideDepth.
        private const double SideOffset = 0.8;
        private const double Spacing = 0.3;
        private const double SideDepth = 0.6;
        private const double SideAngle = 60;
        private static readonly Duration AnimationDuration = TimeSpan.FromMilliseconds(250);

        public Coverflow()
        {
            Focusable = true;

            viewport.Camera = new PerspectiveCamera(new Point3D(0, 0, 3), new Vector3D(0, 0, -1), new Vector3D(0, 1, 0), 60);
            viewport.Children.Add(new ModelVisual3D() { Content = new AmbientLight(Colors.White) });
            viewport.Children.Add(coverGroup);
            Children.Add(viewport);

            // One unit square facing the viewer, shared by every cover.
            square = new MeshGeometry3D();
            square.Positions = new Point3DCollection(new Point3D[] {
                new Point3D(-0.5, -0.5, 0), new Point3D(0.5, -0.5, 0), new Point3D(0.5, 0.5, 0), new Point3D(-0.5, 0.5, 0) });
            square.TextureCoordinates = new PointCollection(new Point[] {
                new Point(0, 1), new Point(1, 1), new Point(1, 0), new Point(0, 0) });
            square.TriangleIndices = new Int32Collection(new int[] { 0, 1, 2, 0, 2, 3 });
            square.Freeze();

            MouseLeftButtonDown += Coverflow_MouseLeftButtonDown;
            KeyDown += OnKeyDown;
        }

        #region Covers
        /// <summary>
        /// Adds the cover of <paramref name="item"/> at its position in the list.
        /// </summary>
        public void addImage(MediaData item)
        {
            int index = listView.Items.IndexOf(item);
            if (index < 0 || index > covers.Count)
                index = covers.Count;
            insertCover(index, item);
            setIndexes();
            if (!m_loading)
                showSelected();
        }

        /// <summary>
        /// Rebuilds the covers from the list's items in their current order.
        /// </summary>
        public bool updateImageIndexes()
        {
            ClearViewport();
            foreach (MediaData item in listView.Items)
                insertCover(covers.Count, item);
            setIndexes();
            showSelected();
            return true;
        }

        public void ClearViewport()
        {
            coverGroup.Children.Clear();
            covers.Clear();
            m_currentIndex = 0;
        }

        /// <summary>
        /// Covers added from now on show the default image until endLoading.
        /// </summary>
        public bool startLoading()
        {
            m_loading = true;
            return true;
        }

        /// <summary>
        /// Loads the art of every cover and puts the covers in place.
        /// </summary>
        public bool endLoading()
        {
            m_loading = false;
            foreach (Cover cover in covers)
                cover.material.Brush = new ImageBrush(coverArt(cover.item));
            showSelected();
            return true;
        }

        private void insertCover(int index, MediaData item)
        {
            Cover cover = new Cover();
            cover.item = item;
            cover.material = new DiffuseMaterial(new ImageBrush(m_loading ? ItemView.DefaultImage : coverArt(item)));
            cover.rotation = new AxisAngleRotation3D(new Vector3D(0, 1, 0), 0);
            cover.position = new TranslateTransform3D();
            Transform3DGroup transform = new Transform3DGroup();
            transform.Children.Add(new RotateTransform3D(cover.rotation));
            transform.Children.Add(cover.position);
            cover.visual = new ModelVisual3D() { Content = new GeometryModel3D(square, cover.material), Transform = transform };

            covers.Insert(index, cover);
            coverGroup.Children.Insert(index, cover.visual);
        }

        private void setIndexes()
        {
            for (int i = 0; i < covers.Count; i++)
                covers[i].item.CoverFlowIndex = i;
        }

        // The list's selected item comes to the front; with none, the current cover stays there.
        private void showSelected()
        {
            MediaData selected = listView.SelectedItem as MediaData;
            if (selected != null)
                animateTo(selected.CoverFlowIndex);
            else
                animateTo(m_currentIndex);
        }

        /// <summary>
        /// The art of an item: its folder's Folder.jpg, else the default image, cached by folder.
        /// </summary>
        private static ImageSource coverArt(MediaData item)
        {
            string folder = null;
            try
            {
                folder = Path.GetDirectoryName(item.File);
            }
            catch (ArgumentException)
            {
            }
            if (String.IsNullOrEmpty(folder))
                return ItemView.DefaultImage;

            ImageSource image = ItemView.GetImageFromCache(folder) as ImageSource;
            if (image == null)
            {
                string file = Path.Combine(folder, "Folder.jpg");
                if (File.Exists(file))
                {
                    BitmapImage art = new BitmapImage();
                    art.BeginInit();
                    art.DecodePixelWidth = 256;
                    // Loaded at once, so the file is not held open.
                    art.CacheOption = BitmapCacheOption.OnLoad;
                    art.UriSource = new Uri(file);
                    art.EndInit();
                    image = art;
                }
                else
                    image = ItemView.DefaultImage;
                ItemView.AddImageToCache(folder, image);
            }
            return image;
        }
        #endregion

        #region Animation
        /// <summary>
        /// Brings the cover at <paramref name="index"/> to the front, lower indexes to its left
        /// and higher ones to its right.
        /// </summary>
        public void animateTo(int index)
        {
            if (index < 0 || index >= covers.Count)
                return;

            m_currentIndex = index;
            for (int i = 0; i < covers.Count; i++)
            {
                double angle = 0, x = 0, z = 0;
                if (i != index)
                {
                    // Turned towards the middle: a positive angle about Y faces a left cover right.
                    int side = i < index ? -1 : 1;
                    angle = -side * SideAngle;
                    x = side * (SideOffset + (Math.Abs(i - index) - 1) * Spacing);
                    z = -SideDepth;
                }
                covers[i].rotation.BeginAnimation(AxisAngleRotation3D.AngleProperty, new DoubleAnimation(angle, AnimationDuration));
                covers[i].position.BeginAnimation(TranslateTransform3D.OffsetXProperty, new DoubleAnimation(x, AnimationDuration));
                covers[i].position.BeginAnimation(TranslateTransform3D.OffsetZProperty, new DoubleAnimation(z, AnimationDuration));
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Left and Right move to the previous or next cover; the list follows the selection.
        /// </summary>
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            int index;
            if (e.Key == Key.Left)
                index = m_currentIndex - 1;
            else if (e.Key == Key.Right)
                index = m_currentIndex + 1;
            else
                return;

            e.Handled = true;
            if (index >= 0 && index < covers.Count && selection_changed != null)
                selection_changed(covers[index].item, EventArgs.Empty);
        }

        private void Coverflow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click is mapped to its cover through the viewport's 3D hit test.
            RayHitTestResult hit = VisualTreeHelper.HitTest(viewport, e.GetPosition(viewport)) as RayHitTestResult;
            if (hit == null)
                return;
            Cover cover = covers.Find(c => c.visual == hit.VisualHit);
            if (cover == null)
                return;

            EventHandler handler = e.ClickCount == 2 ? selection_doubleclicked : selection_changed;
            if (handler != null)
                handler(cover.item, EventArgs.Empty);
        }
        #endregion
    }
}

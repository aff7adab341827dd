using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.IO;
using System.Windows.Ink;
using System.Windows.Media.Imaging;

namespace Media_Player
{
    // Interaction logic for ucMediaPlayer.xaml
    public partial class ucMediaPlayer : UserControl
    {
        private DrawingAttributes inkSurfaceAttributes;
        private double mediaItemsWidth = -1;
        private bool singleMode = false;

        private CommandStack _cmdStack;
        private int _editingOperationCount = 0;

        private Dictionary<string, MediaItem> mediaItems = new Dictionary<string, MediaItem>();
        private ToggleButton[] btnStars = new ToggleButton[5]; // top 5 stars

        private Color currentStrokeColor = Colors.Black;
        private int currentStrokeSize = 10;

        public event ExitMediaPlayer _exitPlayer;

        public ucMediaPlayer()
        {
            this.InitializeComponent();
            for (int i = 0; i < btnStars.Length; i++)
                btnStars[i] = this.FindName("Star" + (i + 1)) as ToggleButton;

            this.sliderTime.IsEnabled = false;
            this.sliderVolume.IsEnabled = false;
            this.inkSurfaceAttributes = new DrawingAttributes();

            // Set up command bindings for our ApplicationCommands.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo,
                new ExecutedRoutedEventHandler(OnExecutedCommands),
                new CanExecuteRoutedEventHandler(OnCanExecutedCommands)));

            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Redo,
                new ExecutedRoutedEventHandler(OnExecutedCommands),
                new CanExecuteRoutedEventHandler(OnCanExecutedCommands)));

            // Add this event handler here, as Ink.Strokes.StrokesChanged isn't
            // well supported by the VS Designer.
            this.PictureInkCanvas.Strokes.StrokesChanged +=
                new StrokeCollectionChangedEventHandler(Strokes_StrokesChanged);

            // Since we start Ink in Ink Mode, we need subscribe to mouse up to
            // update the editing operation count for undo and redo.
            //
            this.PictureInkCanvas.MouseUp +=
                new MouseButtonEventHandler(PictureInkCanvas_MouseUp);
            // Runs during construction: the dated snapshot folder is the one of the day the
            // control was created, and the application shuts down if iWiiBoard.exe is not beside
            // it.
            CheckFileExit();
        }

        /// <summary>
        /// 检測目錄、文件是否存在。
        /// </summary>
        private void CheckFileExit()
        {
            
            bool bIsExist = Directory.Exists(@"C:\iWiiBoardConfig\Snapshots");
            if (!bIsExist)
            {
                Directory.CreateDirectory(@"C:\iWiiBoardConfig\Snapshots");
            }

            // The folder name follows the current culture's long date format; InkSave_Click builds
            // the same name, so the two must keep using the same format.
            string sDate = DateTime.Now.ToLongDateString();
            bIsExist = Directory.Exists(@"C:\iWiiBoardConfig\Snapshots\" + sDate);
            if (!bIsExist)
            {
                Directory.CreateDirectory(@"C:\iWiiBoardConfig\Snapshots\" + sDate);
            }

            //檢查iWiiBoard 是否存在
            bIsExist = System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"\iWiiBoard.exe");
            if (!bIsExist)
            {
                System.Windows.Application.Current.Shutdown();                    // 若 iWiiBoard 不存在關閉 mediaplayer.
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Create a command stack associated with the StrokeCollection.
            _cmdStack = new CommandStack(PictureInkCanvas.Strokes);
        }

        private void DefaultVideoStyle()
        {
            //resets ListBox style.
            Style s = this.FindResource("VideoButton") as Style;
            // Setting ButtonStyle here takes effect on the thumbnail buttons because they use it
            // as a DynamicResource.
            this.Resources["ButtonStyle"] = s;
        }

        private void lblLoad_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FolderDialog fd = new FolderDialog();
            if (fd.DisplayDialog() == System.Windows.Forms.DialogResult.OK)
            {
                String folderPath = string.Empty;
                folderPath = fd.Path.Trim();
                if (!string.IsNullOrEmpty(folderPath))
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(folderPath);
                    FileInfo[] allFiles = dirInfo.GetFiles("*.*");

                    if (allFiles.Length != 0)
                    {
                        foreach (FileInfo fileInfo in allFiles)
                        {
                            // Each file found goes into the list once; a name loaded before now
                            // stands for this file, which the rating looks up.
                            if (IsValidMediaItem(fileInfo.FullName))
                                lstMediaItems.Items.Add(mediaItems[fileInfo.FullName.Substring(fileInfo.FullName.LastIndexOf(@"\") + 1)] =
                                    new MediaItem(fileInfo.FullName, 0));
                        }
                    }
                    //resets ListBox
                    DefaultVideoStyle();
                }
            }
        }

        private void lblClear_MouseDown(object sender, MouseButtonEventArgs e)
        {
            lstMediaItems.Items.Clear();
        }

        private void btnStars_Click(object sender, RoutedEventArgs e)
        {
            int rating = 0;
            // Counts the checked stars, so the rating is 0 to 5 whichever stars are checked.
            for (int i = 0; i < btnStars.Length; i++)
            {
                rating += btnStars[i].IsChecked.Value ? 1 : 0;
            }

            // The rating is stored under the file name taken from the unescaped local path, which
            // matches the key used in lblLoad_MouseDown.
            string item = mediaPlayerMain.Source.LocalPath.Substring(
                mediaPlayerMain.Source.LocalPath.LastIndexOf(@"\") + 1);

            mediaItems[item].ItemRating = rating;
        }

        private void mediaPlayerMain_MediaEnded(object sender, RoutedEventArgs e)
        {
            mediaPlayerMain.Stop();
        }

        private void mediaPlayerMain_MediaOpened(object sender, RoutedEventArgs e)
        {
            // NaturalDuration is only known after the media opens; the slider works in
            // milliseconds, which SeekToMediaPosition turns back into a position.
            sliderTime.Maximum = mediaPlayerMain.NaturalDuration.TimeSpan.TotalMilliseconds;
            sliderTime.IsEnabled = mediaPlayerMain.IsLoaded;
            sliderVolume.IsEnabled = mediaPlayerMain.IsLoaded;
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            mediaPlayerMain.Stop();
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            mediaPlayerMain.Pause();
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            mediaPlayerMain.Play();
            mediaPlayerMain.Volume = sliderVolume.Value;
        }

        private void btnMediaPlayerMain_Click(object sender, RoutedEventArgs e)
        {
            if (mediaPlayerBorder != null)
            {
                int idx = Grid.GetColumn(mediaPlayerBorder);

                for (int i = 0; i < grdMain.ColumnDefinitions.Count; i++)
                {
                    if (i != idx)
                    {
                        GridLengthAnimation width = new GridLengthAnimation();
                        // singleMode true means the list is collapsed: columns other than the
                        // player's go from 10 back to the saved width, otherwise from the saved
                        // width down to 10 pixels.
                        width.From = new GridLength(singleMode ? 10 : mediaItemsWidth, GridUnitType.Pixel);
                        width.To = new GridLength(singleMode ? mediaItemsWidth : 10, GridUnitType.Pixel);
                        width.Duration = new TimeSpan(0, 0, 2);
                        grdMain.ColumnDefinitions[i].BeginAnimation(ColumnDefinition.WidthProperty, width);

                        DoubleAnimation anim = new DoubleAnimation();
                        anim.From = singleMode ? 0.0 : 1.0;
                        anim.To = singleMode ? 1.0 : 0.0;
                        anim.Duration = new Duration(TimeSpan.Parse("0:0:1"));
                        // Starts inside the loop, once for each other column; with the two columns
                        // in the XAML this runs once.
                        svMediaItems.BeginAnimation(OpacityProperty, anim);
                    }
                }
            }
            // Flipped even when the border is null, so the next click reverses the direction.
            singleMode = !singleMode;
        }

        private void lstMediaItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears the selection at once so the list never shows a selected item; this fires
            // SelectionChanged again, this time with nothing selected.
            lstMediaItems.SelectedIndex = -1;
        }

        private void ucMediaPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            // Saves the list's width before anything collapses it; btnMediaPlayerMain_Click reads
            // it, and it stays -1 until the control has loaded.
            mediaItemsWidth = svMediaItems.Width;
            mediaPlayerBorder.Visibility = System.Windows.Visibility.Hidden;

            //resets ListBox style.
            Style s = this.FindResource("btn3DStyle") as Style;
            this.Resources["ButtonStyle"] = s;
        }

        #region Slider Events

        /// <summary>
        /// Change the time on the media
        /// </summary>
        /// <param name="sender">System.Object</param>
        /// <param name="args">RoutedPropertyChangedEventArgs</param>
        private void SeekToMediaPosition(object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            // Milliseconds cut to an int hold up to about 24.8 days, well beyond a video's length.
            int sliderValue = (int)sliderTime.Value;
            TimeSpan mediaPos = new TimeSpan(0, 0, 0, 0, sliderValue);
            mediaPlayerMain.Position = mediaPos;
        }

        /// <summary>
        /// Change the volume on the media
        /// </summary>
        /// <param name="sender">System.Object</param>
        /// <param name="args">RoutedPropertyChangedEventArgs</param>
        private void ChangeMediaVolume(object sender, RoutedPropertyChangedEventArgs<double> args)
        {

            mediaPlayerMain.Volume = sliderVolume.Value;
        }

        #endregion

        #region MediaItem Events

        /// <summary>
        /// processes the media item's clicked event
        /// </summary>
        /// <param name="sender">System.Object</param>
        /// <param name="args">RoutedEventArgs</param>
        private void btnMediaItems_Clicked(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            MediaElement mediaPlayer = btn.Content as MediaElement;
            // Setting Source to null first makes the player reload even when the same file is
            // picked again.
            mediaPlayerMain.Source = null;
            mediaPlayerMain.Source = mediaPlayer.Source;
            mediaPlayerBorder.Visibility = System.Windows.Visibility.Visible;

            mediaPlayerMain.Play();
            // The volume is set after Play so the player follows the slider at once.
            mediaPlayerMain.Volume = sliderVolume.Value;
        }

        /// <summary>
        /// clears the media list
        /// </summary>
        /// <param name="sender">System.Object</param>
        /// <param name="args">RoutedEventArgs</param>
        private void btnClearMediaList_Click(object sender, RoutedEventArgs e)
        {
            lstMediaItems.Items.Clear();
        }

        /// <summary>
        /// Checks to see if the input string is a valid media item filename
        /// </summary>
        /// <param name="filename">FileInfo.FullName</param>
        /// <returns></returns>
        private bool IsValidMediaItem(string filename)
        {
            bool retVal = false;
            // A name with no dot is rejected at once.
            int dotIndex = filename.LastIndexOf(@".");
            if (dotIndex < 0)
                return retVal;
            // The extension includes the dot, for example ".wmv", and is compared ignoring case
            // against the allowed types.
            string extension = filename.Substring(dotIndex);
            foreach (string mi in MediaItem.allowableMediaTypes)
                if (mi.Equals(extension, StringComparison.CurrentCultureIgnoreCase))
                    retVal = true;
            return retVal;
        }

        #endregion

        #region Command Interfaces

        /// <summary>
        /// Sets callbacks for Added and Removed strokes.
        /// </summary>
        /// <remarks>
        /// We use this callback to add undo and redo support for those operations.
        /// We combine strokes added during a single mouse operation since the 
        /// most common operation users perform is "select strokes, move strokes,
        /// or erase strokes".
        /// 
        /// The Ink.Strokes.StrokesChanged event is not supported by the Visual
        /// Studio designer, so we add this event handler directly in the code 
        /// of this sample.
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {

            // Record the added strokes
            StrokeCollection added = new StrokeCollection(e.Added);

           
            // Here’s the remove part of the undo and redo operations.
           
            StrokeCollection removed = new StrokeCollection(e.Removed);

            // Create a StrokesAddedOrRemovedCI and add to the stack.
            CommandItem cmd = new StrokesAddedOrRemovedCI(_cmdStack, PictureInkCanvas.EditingMode, added, removed, _editingOperationCount);
            // Every change to the stroke collection becomes one command, including the removals
            // caused by Clear; the stack ignores the changes that its own undo and redo make. The
            // current _editingOperationCount goes with it so strokes from the same mouse operation
            // share one count.
            _cmdStack.Enqueue(cmd);
        }

      
        /// <summary>
        /// ExecutedRoutedEventHandler for undo and redo commands.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnExecutedCommands(object sender, ExecutedRoutedEventArgs e)
        {
            ucMediaPlayer thisControl = (ucMediaPlayer)sender;

            // Let CommandStack handle this, especially when the context is default for Undo
            if (e.Command == ApplicationCommands.Undo)
            {
                thisControl.Undo(sender, e);
            }
            else if (e.Command == ApplicationCommands.Redo)
            {
                // Undo and Redo always run on the command stack; whether anything is left to undo
                // or redo is not checked here, only in OnCanExecutedCommands for the routed
                // commands.
                thisControl.Redo(sender, e);
            }
        }

        /// <summary>
        /// This invokes the CommandStack.Undo.
        /// </summary>
        /// <remarks>
        /// The object e containes the state whether we can undo or not.
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Undo(object sender, RoutedEventArgs e)
        {
            _cmdStack.Undo();
        }
    

        /// <summary>
        /// CanExecuteRoutedEventHandler for undo/redo commands.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void OnCanExecutedCommands(object sender, CanExecuteRoutedEventArgs e)
        {
            ucMediaPlayer thisControl = (ucMediaPlayer)sender;

            // Since all commands from ApplicationCommands are always available,
            // we have to explicitly set CanExecute state when necessary.
            e.CanExecute = true;

            if (e.Command == ApplicationCommands.Undo)
            {
                e.CanExecute = thisControl._cmdStack.CanUndo;
            }
            else if (e.Command == ApplicationCommands.Redo)
            {
                e.CanExecute = thisControl._cmdStack.CanRedo;
            }
        }

        /// <summary>
        /// This invokes the CommandStack.Redo.
        /// </summary>
        /// <remarks>
        /// The object e containes the state whether we can redo or not.
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Redo(object sender, RoutedEventArgs e)
        {

           
            // Here’s the redo logic. The code is kept as simple as possible for this sample.
           
            _cmdStack.Redo();
        }
       

        /// <summary>
        /// Increase the editing count.
        /// </summary>
        /// <remarks>
        /// Every time a mouse up is received in Ink mode, we increase the stroke
        /// editing count for undo and redo. If multiple strokes are added or removed
        /// within the same mouse down and up event, we combine them all together.
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PictureInkCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The count goes up only on mouse up, so all strokes added or erased between one mouse
            // down and the next mouse up carry the same number.
            _editingOperationCount++;
        }

     #endregion
        private void ExitBut_Click(object sender, RoutedEventArgs e)
        {
            // Throws if nobody has subscribed to _exitPlayer.
            _exitPlayer();
        }

        /// <summary>
        /// 切換筆觸大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeStrokeSize(object sender, RoutedEventArgs e)
        {
            //根據按鈕內容得到筆觸大小
            int iStrokeSize = Convert.ToInt32((sender as ToggleButton).Content);

            SetupDrawingPen(iStrokeSize, currentStrokeColor);


            //實現點哪個哪個高亮顯示,其他按鈕無法按下
            string item = (sender as ToggleButton).Name.Substring(4);
            for (int i = 1; i <= 9; i++)
            {
                if (item != i.ToString())
                {
                    ToggleButton sizeButton = ToolbarGrid.FindName("Size" + i) as ToggleButton;
                    sizeButton.IsChecked = false;
                }
            }


        }

        /// <summary>
        /// 設置筆觸大小和顏色
        /// </summary>
        /// <param name="strokeSize"></param>
        /// <param name="strokeColor"></param>
        private void SetupDrawingPen(int strokeSize, Color strokeColor)
        {
            currentStrokeSize = strokeSize;
            currentStrokeColor = strokeColor;
            // The same DrawingAttributes object is changed and assigned again each time, so size
            // and colour always come from the last choice of either.
            inkSurfaceAttributes.Color = strokeColor;
            inkSurfaceAttributes.Height = strokeSize;
            inkSurfaceAttributes.Width = strokeSize;
            inkSurfaceAttributes.FitToCurve = true;
            this.PictureInkCanvas.DefaultDrawingAttributes = inkSurfaceAttributes;
        }

        /// <summary>
        /// 啟用畫畫模式
        /// 當切換到畫畫模式時，筆觸大小和顏色集合顯示最高亮度，並可用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PenChecked(object sender, RoutedEventArgs e)
        {
            // The pen and eraser buttons turn each other off, which acts like a pair of radio
            // buttons.
            EraserButton.IsChecked = false;
            PenSubTools.Opacity = 1;
            PenSubTools.IsEnabled = true;
            PictureInkCanvas.EditingMode = InkCanvasEditingMode.Ink;
        }

        /// <summary>
        /// 啟動橡皮擦模式
        /// 當切換到橡皮擦模式時，筆觸大小和顏色集合顯示不可用狀態，並且透明
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EraserChecked(object sender, RoutedEventArgs e)
        {
            PenButton.IsChecked = false;
            PenSubTools.Opacity = 0.3;
            PenSubTools.IsEnabled = false;
            PictureInkCanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
            // The eraser is a fixed 40 by 40 ellipse, whatever pen size is chosen.
            PictureInkCanvas.EraserShape = new EllipseStylusShape(40,40);
        }

        /// <summary>
        /// 筆觸顏色切換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StrokeColorChange(object sender, RoutedEventArgs e)
        {
            //得到筆觸對應的顏色值
            ToggleButton toggleButton = sender as ToggleButton;
            // The pen colour is taken from the button's Background, which must stay a
            // SolidColorBrush or this cast gives null.
            Color strokeColor = ((toggleButton.Background as SolidColorBrush).Color);
            SetupDrawingPen(currentStrokeSize, strokeColor);

            //實現點哪個哪個高亮顯示,其他按鈕無法按下
            string item = toggleButton.Name.Substring(5);
            for (int i = 1; i <= 9; i++)
            {
                if (item != i.ToString())
                {
                    ToggleButton colorButton = ToolbarGrid.FindName("Color" + i) as ToggleButton;
                    colorButton.IsChecked = false;
                }
            }

        }

        /// <summary>
        /// 撤銷按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Undo_Click(object sender, RoutedEventArgs e)
        {
            Undo(sender, e);
        }

        /// <summary>
        /// 重作按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Redo_Click(object sender, RoutedEventArgs e)
        {
            Redo(sender, e);
        }

        /// <summary>
        /// 保存按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InkSave_Click(object sender, RoutedEventArgs e)
        {
            string file_path_date = string.Empty;
            string file_path_time = string.Empty;

            file_path_time = DateTime.Now.ToLongTimeString();           //當前時間
            // Colons are not allowed in Windows file names, so "14:05:09" becomes "14_05_09" and
            // the file is "ink14_05_09.bmp".
            file_path_time = file_path_time.Replace(":", "_");
            file_path_date = DateTime.Now.ToLongDateString();          //獲取當前日期

            // Writes into the folder for today's date, made here too, as the day may have changed
            // since the control was constructed.
            Directory.CreateDirectory(@"C:\iWiiBoardConfig\Snapshots\" + file_path_date);
            inkSave(@"C:\iWiiBoardConfig\Snapshots\" + file_path_date + @"\ink" + file_path_time + ".bmp", 2);
        }


        /// <summary>
        /// 根據RenderTargetBitmap完成保存功能
        /// </summary>
        /// <param name="_FileName">保存位置檔名</param>
        /// <param name="_iFilter">保存型別</param>
        private void inkSave(string _FileName, int _iFilter)
        {
            // Any error while opening or writing the file is caught and shown to the user, so a
            // failed save is not taken for a saved snapshot.
            try
            {
                using (FileStream fs = new FileStream(_FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    // Filter 1 writes the strokes in ink serialized format; any other value
                    // renders the canvas, including the video under it, to a BMP file.
                    if (_iFilter == 1)    //保存設定為1為墨水形式
                    {
                        this.PictureInkCanvas.Strokes.Save(fs);
                        fs.Close();
                    }
                    else
                    {
                        // Passing 0 as both DPI values makes RenderTargetBitmap use 96 DPI, so one
                        // bitmap pixel matches one device-independent unit of ActualWidth and
                        // ActualHeight.
                        RenderTargetBitmap _Bmp = new RenderTargetBitmap((int)(PictureInkCanvas.ActualWidth), (int)(PictureInkCanvas.ActualHeight), 0, 0, PixelFormats.Default);
                        _Bmp.Render(PictureInkCanvas);

                        BmpBitmapEncoder _BmpBitmapEncoder = new BmpBitmapEncoder();
                        _BmpBitmapEncoder.Frames.Add(BitmapFrame.Create(_Bmp));
                        _BmpBitmapEncoder.Save(fs);
                        fs.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 清空按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Empty_Click(object sender, RoutedEventArgs e)
        {
            // Clearing raises StrokesChanged, so the clear goes on the undo stack and can be
            // undone. It is an operation of its own: the count moves on, so the next stroke is
            // not merged into it.
            PictureInkCanvas.Strokes.Clear();
            _editingOperationCount++;
        }
    }

    public delegate void ExitMediaPlayer();
}

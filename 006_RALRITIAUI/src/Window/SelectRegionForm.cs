/*
 * Dialog for marking three regions of a drawing frame (item, title and number) by window selection
 * in the drawing, showing the text found in each. The constructor fills the text boxes from the
 * regions the frame already stores. Each pick button hides the form, runs the jigger's window
 * selection inside a user-interaction scope, and shows the form again. OK converts the picked
 * regions to frame-relative rectangles, stores them on the frame and saves the frame collection.
 * Closing by any path saves the never-popup checkbox to settings. Errors are logged, echoed to
 * Displayer when set, and uploaded instead of being rethrown.
 */
using RALRITIA.UI.Analytics;
using DormeLix.Presenter.Entity;
using DormeLix.Presenter.Geometry;
using DormeLix.Presenter.Interface;
using System;
using System.Windows.Forms;
using RALRITIA.Common;

namespace RALRITIA.UI.Window
{
    public partial class SelectRegionForm : ToolFormBase
    {
        IJigger _jigger;
        IDatabase _database;

        DormeLix.Presenter.Entity.FrameCollection _frameCollection;
        DormeLix.Presenter.Entity.Frame _frame;
        DormeLix.Presenter.Geometry.Rectangle _frameRect;
        DormeLix.Presenter.Entity.Rotation _rotation;

        /// <summary>
        /// Picked regions in world coordinates, null until a selection succeeds. OK writes only the
        /// non-null ones, so regions not re-picked keep their stored relative values.
        /// </summary>
        DormeLix.Presenter.Geometry.Rectangle _itemRect;
        DormeLix.Presenter.Geometry.Rectangle _titleRect;
        DormeLix.Presenter.Geometry.Rectangle _numberRect;

        /// <summary>
        /// Assigned only after the constructor returns, so errors raised while ReadContent runs
        /// from the constructor reach the log and analytics but not this console.
        /// </summary>
        public IMessageDisplayer Displayer { get; set; }

        /// <summary>
        /// Set true only by the cancel button; closing through OK, a failed OK or the window frame
        /// leaves it false.
        /// </summary>
        public bool Cancelled
        {
            get;
            private set;
        }

        public SelectRegionForm(IDatabase db, IJigger jigger, DormeLix.Presenter.Entity.Frame frame, DormeLix.Presenter.Entity.FrameCollection frameCollection, 
            DormeLix.Presenter.Geometry.Rectangle frameRect, DormeLix.Presenter.Entity.Rotation rotation)
        {
            InitializeComponent();

            _database = db;
            _jigger = jigger;
            _frameCollection = frameCollection;
            _frame = frame;
            _frameRect = frameRect;
            _rotation = rotation;
            Cancelled = false;

            Init();
            ReadContent(frame, frameRect);
        }

        #region Helper Functions

        /// <summary>
        /// Replaces designer texts with resource strings. label_item and button_item get no text
        /// here and keep their designer text.
        /// </summary>
        private void Init()
        {
            Text = $"{Properties.Resources.main_menu_name}-{Properties.Resources.selectNameAndNumber}";
            label_name.Text = Properties.Resources.selectNameRegion;
            label_number.Text = Properties.Resources.selectNumberRegion;
            labtRegionComment.Text = Properties.Resources.selectRegionComment;
            labClickWhenDisabled.Text = Properties.Resources.rightClickWhenDisabled;
            button_name.Text = Properties.Resources.selectRegion;
            button_number.Text = Properties.Resources.selectRegion;
            button_ok.Text = Properties.Resources.confirm;
            button_cancel.Text = Properties.Resources.notToday;
            checkBox_neverPopup.Text = Properties.Resources.neverPopup;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            new ScreenAnalyticsItem("设置图名图号").UploadAsync();
            new EventAnalyticsItem("设置图名图号", "打开", null).UploadAsync();
        }

        /// <summary>
        /// The checkbox shows the inverse of PopupSelectRegionForm. Each region is read in its own
        /// try block, so a failure in one still lets the other two load. A region the frame has
        /// never stored leaves its box empty.
        /// </summary>
        void ReadContent(DormeLix.Presenter.Entity.Frame frame, DormeLix.Presenter.Geometry.Rectangle frameRect)
        {

            //获取是否自动弹出选择面
            checkBox_neverPopup.Checked = !DormeLix.Presenter.Entity.NBSettings.Instance.PopupSelectRegionForm;

            //获取图框已有子项
            try
            {
                if (frame.RelItemRect != null)
                {
                    // Turns the stored relative rectangle back into drawing coordinates using the
                    // frame rectangle and rotation. The texts inside it are then joined into one
                    // string.
                    var itemRect = frame.GetItemRect(_frameRect, _rotation);
                    var itemText = DormeLix.Presenter.Entity.TextDataHelper.ConvertToOneString(_database.SelectTextsInView(itemRect.LeftBottom, itemRect.RightTop), _rotation);
                    textBox_item.Text = itemText;
                }
            }
            catch(Exception ex) 
            {
                Logger.Default.Warn(ex);
                Displayer?.Console(ex.Message);
                new ExceptionAnalyticsItem(ex).UploadAsync();
            }

            //获取图框已有标题
            try
            {
                if (frame.RelTitleRect != null)
                {
                    var titleRect = frame.GetTitleRect(_frameRect, _rotation);
                    var titleText = DormeLix.Presenter.Entity.TextDataHelper.ConvertToOneString(_database.SelectTextsInView(titleRect.LeftBottom, titleRect.RightTop), _rotation);
                    textBox_name.Text = titleText;
                }
            }
            catch (Exception ex) 
            {
                Logger.Default.Warn(ex);
                Displayer?.Console(ex.Message);
                new ExceptionAnalyticsItem(ex).UploadAsync();
            }

            //获取图框已有图号
            try
            {
                if (frame.RelNumberRect != null)
                {
                    var numberRect = frame.GetNumberRect(_frameRect, _rotation);
                    var numberText = DormeLix.Presenter.Entity.TextDataHelper.ConvertToOneString(_database.SelectTextsInView(numberRect.LeftBottom, numberRect.RightTop), _rotation);
                    textBox_number.Text = numberText;
                }
            }
            catch(Exception ex)
            {
                Logger.Default.Warn(ex);
                Displayer?.Console(ex.Message);
                new ExceptionAnalyticsItem(ex).UploadAsync();
            }
        }


        /// <summary>
        /// Returns an empty string when the selection is not completed; rect then keeps the region
        /// it held.
        /// </summary>
        string SelectTextInRegion(ref DormeLix.Presenter.Geometry.Rectangle rect)
        {
            // On a completed selection the ref field takes the new rectangle, so OK later saves
            // it. The texts are then read from that same rectangle.
            if (_jigger.SelectWindow(out DormeLix.Presenter.Geometry.Rectangle selected))
            {
                rect = selected;
                return DormeLix.Presenter.Entity.TextDataHelper.ConvertToOneString(_database.SelectTextsInView(rect.LeftBottom, rect.RightTop), _rotation);
            }
            return string.Empty;
        }

        #endregion

        #region Event Handler
        private void button_item_Click(object sender, EventArgs e)
        {
            // Hide precedes the selection so the drawing can be clicked, and Show sits outside the
            // try so the form returns even when selection throws. When selection is not completed,
            // the box is cleared while _itemRect keeps any earlier pick.
            using (_database.CreateUserInteraction(this))
            {
                Hide();
                try
                {
                    textBox_item.Text = SelectTextInRegion(ref _itemRect);
                }
                catch(Exception ex)
                {
                    Logger.Default.Warn(ex);
                    Displayer?.Console(ex.Message); 
                    new ExceptionAnalyticsItem(ex).UploadAsync();
                }
                Show();
            }
        }

        private void button_name_Click(object sender, EventArgs e)
        {
            // Same sequence as the item button, writing to _titleRect and the name box.
            using (_database.CreateUserInteraction(this))
            {
                Hide();
                try
                {
                    textBox_name.Text = SelectTextInRegion(ref _titleRect);
                }
                catch (Exception ex)
                {
                    Logger.Default.Warn(ex);
                    Displayer?.Console(ex.Message);
                    new ExceptionAnalyticsItem(ex).UploadAsync();
                }
                Show();
            }
        }

        private void button_number_Click(object sender, EventArgs e)
        {
            // Same sequence as the item button, writing to _numberRect and the number box.
            using (_database.CreateUserInteraction(this))
            {
                Hide();
                try
                {
                    textBox_number.Text = SelectTextInRegion(ref _numberRect);
                }
                catch (Exception ex)
                {
                    Logger.Default.Warn(ex);
                    Displayer?.Console(ex.Message);
                    new ExceptionAnalyticsItem(ex).UploadAsync();
                }
                Show();
            }
        }

        /// <summary>
        /// Runs however the form closes, including cancel, so the never-popup choice is kept even
        /// when the regions are not.
        /// </summary>
        private void SelectRegionForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            try 
            {
                //获取是否自动弹出选择面
                DormeLix.Presenter.Entity.NBSettings.Instance.PopupSelectRegionForm = !checkBox_neverPopup.Checked;
                DormeLix.Presenter.Entity.NBSettings.Instance.Save();
            }
            catch(Exception ex )
            {
                Logger.Default.Warn(ex);
                Displayer?.Console(ex.Message);
                new ExceptionAnalyticsItem(ex).UploadAsync();
            }
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            Cancelled = true;
            Close();
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            try
            {
                if (_itemRect != null)
                {
                    // Each corner is converted from world coordinates to coordinates relative to
                    // _frameRect before storing. The rotation is passed so that GetItemRect can
                    // later rebuild the world rectangle.
                    _frame.SetRelItemRect(new DormeLix.Presenter.Geometry.Rectangle
                    {
                        LeftBottom = _itemRect.LeftBottom.WCSToRelative(_frameRect),
                        RightTop = _itemRect.RightTop.WCSToRelative(_frameRect)
                    }, _rotation);
                }
                if (_titleRect != null)
                {
                    _frame.SetRelTitleRect(new DormeLix.Presenter.Geometry.Rectangle
                    {
                        LeftBottom = _titleRect.LeftBottom.WCSToRelative(_frameRect),
                        RightTop = _titleRect.RightTop.WCSToRelative(_frameRect)
                    }, _rotation);
                }
                if (_numberRect != null)
                {
                    _frame.SetRelNumberRect(new DormeLix.Presenter.Geometry.Rectangle
                    {
                        LeftBottom = _numberRect.LeftBottom.WCSToRelative(_frameRect),
                        RightTop = _numberRect.RightTop.WCSToRelative(_frameRect)
                    }, _rotation);
                }

                // Persists every frame in the collection, not only this one.
                _frameCollection.Save();
                Close();
            }
            catch (Exception ex)
            {
                Logger.Default.Warn(ex);
                Displayer?.Console(ex.Message);
                new ExceptionAnalyticsItem(ex).UploadAsync();
                // Closes on failure too, so the dialog never stays open after an error. Frame
                // changes made before the exception stay in memory unsaved.
                Close();
            }
        }

        

        #endregion 
        /// <summary>
        /// Translates a local point by the origin component-wise. Origin (10, 20, 0) with local (1,
        /// 2, 0) gives (11, 22, 0).
        /// </summary>
        private static Point3D LocalToWCS(Point3D origin, Point3D local)
        {
            return new Point3D(origin.X + local.X, origin.Y + local.Y, origin.Z + local.Z);
        }

        private void btnShare_Click(object sender, EventArgs e)
        {
            var shareForm = new ShareForm();
            // Opens the share form without blocking and makes this form its owner.
            shareForm.Show(this);
        }
    }
}

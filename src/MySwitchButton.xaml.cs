/*
 * Implements an on/off switch control. A knob image (ButtonSwitchImage) sits over a background
 * image, and the state lives in the StatusOn dependency property. Pressing and dragging the knob
 * sets _scrolling and moves the knob by its left margin. Releasing, leaving, or a release or
 * lost-mouse notice forwarded from the parent ends the drag in AfterScrolling. AfterScrolling
 * snaps the knob to whichever half it is nearer, sets StatusOn and raises StatusChangeEvent. A
 * press on the background toggles the state directly. The parent can forward its own mouse moves
 * through ParentOnMouseMove, so a drag keeps going after the cursor leaves the knob.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ReadingMode
{
    public partial class MySwitchButton : UserControl
    {

        /// <summary>
        /// Registered under the name "StatusOn", which is the name used when binding in XAML. A
        /// change made through SetValue or a binding moves the knob too.
        /// </summary>
        public static DependencyProperty StatusOnProperty =
                    DependencyProperty.Register("StatusOn", typeof(bool), typeof(MySwitchButton),
                        new PropertyMetadata(false, (d, e) => ((MySwitchButton)d).UpdateImage()));

        /// <summary>
        /// Handlers get no arguments and must read StatusOn themselves to learn the new state.
        /// </summary>
        public delegate void StatusChangeHandler();
        private StatusChangeHandler statusChangedEvent;

        /// <summary>
        /// True from a pressed-button mouse move on the knob until AfterScrolling runs. It makes
        /// AfterScrolling act once per drag.
        /// </summary>
        private bool _scrolling;

        /// <summary>
        /// Raised only after a drag ends or the background is pressed, not when StatusOn is set
        /// from code or through a binding. It is raised even when the state ends up unchanged.
        /// </summary>
        public event StatusChangeHandler StatusChangeEvent
        {
            add { statusChangedEvent += value; }
            remove { statusChangedEvent -= value; }
        }

        public bool StatusOn
        {
            get { return (bool)GetValue(StatusOnProperty); }
            // Setting the value through the CLR property moves the knob even when the value is
            // unchanged, which puts back a knob left midway by a drag.
            set { SetValue(StatusOnProperty, value); UpdateImage(); }
        }

        /**
         * @brief A public function for lost mouse event in upper layer.
         * @param None
         */
        public void ParentLostMouse()
        {
            // Does nothing unless a drag is in progress.
            AfterScrolling();

        }
        
        /**
         * @brief A public function for mouse move event in upper layer.
         * @param e A MouseEventArgs class to track cursor position.
         */
        public void ParentOnMouseMove(MouseEventArgs e)
        {
            // Only continues a drag that began on the knob; parent mouse moves without one are
            // ignored.
            if (_scrolling)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    MoveSwitchBTN(e);
                }
                else
                {
                    // The button was released outside the knob, so the drag is settled where the
                    // knob was left.
                    AfterScrolling();
                }
            }
        }

        /**
         * @brief To sync the displayed image and UI value.
         * @param None
         */

        public void UpdateImage()
        {
            // Zeroing the margin clears the offset MoveSwitchBTN left behind, so alignment alone
            // places the knob.
            if (StatusOn)
            {
                ButtonSwitchImage.Margin = new Thickness(0, 0, 0, 0);
                ButtonSwitchImage.HorizontalAlignment = HorizontalAlignment.Right;
            }
            else
            {
                ButtonSwitchImage.Margin = new Thickness(0, 0, 0, 0);
                ButtonSwitchImage.HorizontalAlignment = HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Swaps both the knob and background pictures for images loaded from the application's
        /// packed resources. It changes neither StatusOn nor any handler.
        /// </summary>
        public void SetImageDisable()
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri("pack://application:,,,/Images/osd_bg.png");
            bitmap.EndInit();
            ButtonSwitchImage.Source = bitmap;
            bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri("pack://application:,,,/Images/briveria_switch_bar_on.png");
            bitmap.EndInit();
            BackgroundImage.Source = bitmap;
        }

        /// <summary>
        /// Loads a different pair of packed images into the same two elements, replacing whatever
        /// SetImageDisable set.
        /// </summary>
        public void SetImageEnable()
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri("pack://application:,,,/Images/briveria_switch_btn.png");
            bitmap.EndInit();
            ButtonSwitchImage.Source = bitmap;
            bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri("pack://application:,,,/Images/briveria_switch_bar_off.png");
            bitmap.EndInit();
            BackgroundImage.Source = bitmap;
        }

        #region Initial

        public MySwitchButton()
        {
            InitializeComponent();

            ButtonSwitchImage.MouseMove += new MouseEventHandler(ButtonSwitchImage_MouseMove);

            ButtonSwitchImage.MouseLeftButtonUp += new MouseButtonEventHandler(ControlMouseLeftButtonUp);
            // Wired on both the knob and the whole control, so releasing over either ends a drag.
            this.MouseLeftButtonUp += new MouseButtonEventHandler(ControlMouseLeftButtonUp);
            this.MouseLeave += new MouseEventHandler(MySwitchButton_MouseLeave);
            this.Loaded += MySwitchButton_Loaded;
        }

        private void MySwitchButton_LostFocus(object sender, RoutedEventArgs e)
        {
            AfterScrolling();
        }

        private void MySwitchButton_DragLeave(object sender, DragEventArgs e)
        {
            Point point = e.GetPosition(this);
            // Ends the drag only when the point is outside the control's set size. If Width or
            // Height is NaN, every comparison is false and nothing happens.
            if (point.X < 0 || point.Y < 0 || point.X > Width || point.Y > Height)
            {
                if (_scrolling)
                {
                    AfterScrolling();
                }
            }
        }

        private void MySwitchButton_TouchLeave(object sender, TouchEventArgs e)
        {
            TouchPoint point = e.GetTouchPoint(this);
            // Same bounds test as the drag case, using the touch point's position.
            if (point.Position.X < 0 || point.Position.Y < 0 || point.Position.X > Width || point.Position.Y > Height)
            {
                if (_scrolling)
                {
                    AfterScrolling();
                }
            }
        }

        private void MySwitchButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Uses the explicitly set Width and Height. The knob takes half the width, so its
            // travel is Width/2; for example, with Width 60 the knob is 30 and travels from 0 to
            // 30.
            BackgroundImage.Height = Height;
            BackgroundImage.Width = Width;
            ButtonSwitchImage.Height = Height;
            ButtonSwitchImage.Width = Width / 2;
        }

        #endregion Initial

        #region Mouse and Touch

        private void MySwitchButton_MouseLeave(object sender, MouseEventArgs e)
        {
            AfterScrolling();
        }

        private void ControlMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AfterScrolling();
        }

        private void ButtonSwitchImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                _scrolling = true;
                MoveSwitchBTN(e);
            }
            else
            {
                AfterScrolling();
            }
        }

        /// <summary>
        /// Centres the knob on the cursor and clamps it to [0, Width - knob width]. With Width 60
        /// and a cursor at x 50, posX is 50 - 15 = 35, which clamps to 30.
        /// </summary>
        private void MoveSwitchBTN(MouseEventArgs e)
        {
            Point point = e.GetPosition(this);
            // Left alignment makes Margin.Left the knob's distance from the left edge, which
            // AfterScrolling reads.
            ButtonSwitchImage.HorizontalAlignment = HorizontalAlignment.Left;
            double posX = point.X - ButtonSwitchImage.Width / 2;
            if (posX < 0)
            {
                posX = 0;
            }
            else if (posX > Width - ButtonSwitchImage.Width)
            {
                posX = Width - ButtonSwitchImage.Width;
            }
            ButtonSwitchImage.Margin = new Thickness(posX, 0, 0, 0);
        }

        private void AfterScrolling()
        {
            if (_scrolling)
            {
                // The midpoint of the travel decides the state. With Width 60 and a knob of 30 it
                // is 15: a margin of 15 gives off and 16 gives on.
                if (ButtonSwitchImage.Margin.Left <= (Width - ButtonSwitchImage.Width) / 2)
                {
                    // Assigning through the CLR setter calls UpdateImage, which snaps the knob to
                    // the chosen side.
                    StatusOn = false;
                }
                else
                {
                    StatusOn = true;
                }
                
                // Cleared before the event is raised, so a handler that triggers another
                // AfterScrolling does not raise the event twice.
                _scrolling = false;

                if (statusChangedEvent != null)
                    statusChangedEvent();
            }
        }

        private void BackgroundImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // switch status when click
            StatusOn = !StatusOn;

            // Without this, a later mouse-up or leave after a drag flag was set would run
            // AfterScrolling. It would read the freshly zeroed margin and force the state back to
            // off.
            _scrolling = false;
            if (statusChangedEvent != null)
                statusChangedEvent();
        }

        #endregion Mouse and Touch
    }
}

/*
 * Runs a WPF window where users build a list of tab colouring rules, each matching a user, server
 * and/or database and carrying two gradient background colours and a text colour. The list arrives
 * by reference through the constructor, is edited by the add and remove handlers, and is shown in
 * a data grid. The save handler writes it to the registry, and closing the window reads it back.
 * initializeConfigContent resets the editor, the preview and the images; it runs at construction,
 * on the configuration button and on close, and the loaded flag it toggles stops the colour combo
 * handlers from repainting the preview while defaults are set. Combo selections become colours by
 * their position in a fixed table of 141 named colours, and button images are written from
 * resources to the TEMP folder so they can be loaded by absolute URI.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;


namespace MireRex_SSMS_Tools_2012_UI
{
    /// <summary>
    /// Interaction logic for MMStandardFrom.xaml
    /// </summary>
    public partial class MMStandardFrom : Window
    {
        /// <summary>
        /// Holds the TEMP file paths that createImages fills in; setImages and the hover handlers
        /// build their bitmaps from these paths, so createImages must run before either of them.
        /// </summary>
        MMImageLocations imageLocations = new MMImageLocations();



        /// <summary>
        /// False while initializeConfigContent is setting default selections, so the
        /// selection-change handlers that call changePreview do nothing until the defaults are in
        /// place; set back to true at the end of that method.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Passed to MMRegistryHelper by the save handler and by closeForm, which both use the
        /// value named "Tab Configuration". The parameterless constructor leaves it null.
        /// </summary>
        private String _applicationTitle;
        /// <summary>
        /// The rule list bound to the grid. With the ref constructor this is the caller's own list
        /// object, so rows added or removed here show up in the caller's list until this field is
        /// pointed at a new list (lazy creation in the add handler or deserialization in
        /// closeForm).
        /// </summary>
        List<DataGridData> _tabConfiguration;

        /// <summary>
        /// The ref keyword only affects the caller's variable; assigning it to the field copies the
        /// reference, so later reassignments of _tabConfiguration never write back to the caller's
        /// variable.
        /// </summary>
        public MMStandardFrom(String appTitle, ref List<DataGridData> tabConfiguration)
        {
            _applicationTitle = appTitle;
            _tabConfiguration = tabConfiguration;

            // InitializeComponent creates the named controls, so it has to run before formLoaded,
            // which sets cursors, text, images and combo selections on them. The window starts
            // hidden and is not shown by this constructor.
            InitializeComponent();
            this.Visibility = Visibility.Hidden;
            loaded = false;
            formLoaded();
        }

        /// <summary>
        /// Leaves the title and the list null; the add handler creates a list on first use, and
        /// closeForm fills one in if the registry has a saved value.
        /// </summary>
        public MMStandardFrom()
        {
            InitializeComponent();
            this.Visibility = Visibility.Hidden;
            loaded = false;
            formLoaded();
        }

        /// <summary>
        /// Resets the editor fields, the preview and the panels and rebinds the grid; it does not
        /// reread the registry.
        /// </summary>
        private void OnConfigurationClicked(object sender, MouseButtonEventArgs e)
        {
            initializeConfigContent();
        }

        /// <summary>
        /// Swaps the configuration panel for the about panel and shows its close button;
        /// initializeConfigContent reverses all three settings.
        /// </summary>
        private void OnAboutClicked(object sender, MouseButtonEventArgs e)
        {
            this.ConfigContent.Visibility = Visibility.Hidden;
            this.AboutContent.Visibility = Visibility.Visible;
            btnCloseAbout.Visibility = Visibility.Visible;
        }

        private void OnbtnAddConditionClicked(object sender, RoutedEventArgs e)
        {
            // Whitespace-only text counts as empty here, so a rule needs at least one non-blank
            // condition. Text boxes whose check box is unchecked are disabled and cleared by
            // changeChecking, so they count as empty.
            if ((txtUser.Text.Trim().Length > 0) || (txtServer.Text.Trim().Length > 0) || (txtDatabase.Text.Trim().Length > 0))
            {
                // Lazily creates the list when the window was built without one; from then on the
                // list is no longer shared with any caller.
                if (_tabConfiguration == null)
                {
                    _tabConfiguration = new List<DataGridData>();
                }

                DataGridData d = new DataGridData();
                // Blank conditions are stored as "-". Non-blank text is stored as typed, without
                // trimming. For example, user "sa" with server and database empty gives User "sa",
                // Server "-", Database "-".
                d.User = (txtUser.Text.Trim().Length > 0) ? txtUser.Text : "-";
                d.Server = (txtServer.Text.Trim().Length > 0) ? txtServer.Text : "-";
                d.Database = (txtDatabase.Text.Trim().Length > 0) ? txtDatabase.Text : "-";

                // The colour names are kept as the combo boxes' display text, which the grid and
                // the removal prompt show; the numeric RGB components are stored separately below.
                d.BackgroundColor1 = cmbFirstBackColor.Text;
                d.BackgroundColor2 = cmbSecondBackColor.Text;
                d.TextColor = cmbForeColor.Text;


                Color c;
                // The colour is found from the position of the combo's text among its Items. If
                // that text matches no item, IndexOf returns -1, and retreiveColorByUid falls back
                // to Red.
                c = this.retreiveColorByUid(this.cmbFirstBackColor.Items.IndexOf(cmbFirstBackColor.Text));
                d.ColorBackground1R = c.R;
                d.ColorBackground1G = c.G;
                d.ColorBackground1B = c.B;

                // Same lookup for the bottom gradient colour. Only R, G and B are kept, so any
                // alpha the colour has is not recorded.
                c = this.retreiveColorByUid(this.cmbSecondBackColor.Items.IndexOf(cmbSecondBackColor.Text));
                d.ColorBackground2R = c.R;
                d.ColorBackground2G = c.G;
                d.ColorBackground2B = c.B;

                // Same lookup for the text colour.
                c = this.retreiveColorByUid(this.cmbForeColor.Items.IndexOf(cmbForeColor.Text));
                d.ColorTextR = c.R;
                d.ColorTextG = c.G;
                d.ColorTextB = c.B;

                // The grid is rebound and refreshed because List<T> raises no change
                // notifications, so the new row would not appear otherwise.
                _tabConfiguration.Add(d);
                this.dgUserConfiguration.ItemsSource = _tabConfiguration;
                dgUserConfiguration.Items.Refresh();
            }
            else
            {
                // Nothing is added in this case; the entered fields and colour choices stay as
                // they are.
                MessageBox.Show("At least one of the three conditions must be filled", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void OnbtnRemoveConditionClicked(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when no row is selected, and a null list has nothing to remove;
            // in both cases the handler does nothing.
            if ((_tabConfiguration != null) && (this.dgUserConfiguration.SelectedIndex > -1))
            {

                // Lists the six stored fields separated by slashes, so a rule for user "sa" only
                // reads as "sa/-/-/" followed by its three colour names.
                string message = "Are you sure you want to remove the below configuration?\r\n {0}/{1}/{2}/{3}/{4}/{5}";
                message = string.Format(message,
                    _tabConfiguration[this.dgUserConfiguration.SelectedIndex].User,
                    _tabConfiguration[this.dgUserConfiguration.SelectedIndex].Server,
                    _tabConfiguration[this.dgUserConfiguration.SelectedIndex].Database,
                    _tabConfiguration[this.dgUserConfiguration.SelectedIndex].BackgroundColor1,
                    _tabConfiguration[this.dgUserConfiguration.SelectedIndex].BackgroundColor2,
                    _tabConfiguration[this.dgUserConfiguration.SelectedIndex].TextColor);

                // The row is removed only if the user answers Yes; No leaves both the list and the
                // grid unchanged.
                if (MessageBox.Show(message, "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    // The grid's selected row index is used directly as the list index. This
                    // matches the intended row as long as the grid shows the list in its own
                    // order.
                    _tabConfiguration.RemoveAt(this.dgUserConfiguration.SelectedIndex);

                    // Rebinding and Refresh are needed for the same reason as in the add handler:
                    // the list does not notify the grid of changes.
                    this.dgUserConfiguration.ItemsSource = _tabConfiguration;
                    dgUserConfiguration.Items.Refresh();
                }
            }
        }

        /// <summary>
        /// Serializes the whole current list and overwrites the stored "Tab Configuration" value
        /// under the helper built from the application title. This is the value closeForm reads
        /// back, so edits that are not saved are lost on close.
        /// </summary>
        private void OnbtnSaveClicked(object sender, RoutedEventArgs e)
        {
            MMRegistryHelper registryHelper = new MMRegistryHelper(_applicationTitle);
            DataGridDataHelper dataGridHelper = new DataGridDataHelper();

            String value = dataGridHelper.serialize(_tabConfiguration);
            registryHelper.setValue("Tab Configuration", value);

            // The message appears after setValue returns; this handler has no failure branch of
            // its own.
            MessageBox.Show("Configuration Saved.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// The close button and the close image both go through closeForm, so both reload saved
        /// settings and hide the window.
        /// </summary>
        private void OnbtnCloseClicked(object sender, RoutedEventArgs e)
        {
            this.closeForm();
        }

        private void OnCloseButonClicked(object sender, MouseButtonEventArgs e)
        {
            this.closeForm();
        }

        /// <summary>
        /// All three colour combo handlers call changePreview, which reads all three selections, so
        /// it does not matter which combo changed.
        /// </summary>
        private void OncmbFirstBackChanged(object sender, SelectionChangedEventArgs e)
        {
            this.changePreview();
        }

        private void OncmbForeColorChanged(object sender, SelectionChangedEventArgs e)
        {
            this.changePreview();
        }

        private void OncmbSecondBackChanged(object sender, SelectionChangedEventArgs e)
        {
            this.changePreview();
        }

        /// <summary>
        /// Repaints the preview label from the three combo selections, but only when loaded is
        /// true. During initializeConfigContent the preview is painted directly instead.
        /// </summary>
        private void changePreview()
        {
            // These starting values are replaced inside the loaded branch before any use. When
            // loaded is false the method changes nothing.
            Color c1 = Colors.Red;
            Color c2 = Colors.DarkRed;
            Color c3 = Colors.White;

            if (loaded)
            {

               // Each combo's SelectedIndex is used as a position in the colour table; with no
               // selection the index is -1, which gives Red.
               c1 = retreiveColorByUid(this.cmbFirstBackColor.SelectedIndex);
               c2 = retreiveColorByUid(this.cmbSecondBackColor.SelectedIndex);
               c3 = retreiveColorByUid(this.cmbForeColor.SelectedIndex);

                // Two stops are used: the first background colour at offset 0 and the second at
                // offset 1.
                GradientStopCollection gsc = new GradientStopCollection(2);
                gsc.Add(new GradientStop(c1, 0));
                gsc.Add(new GradientStop(c2, 1));

                LinearGradientBrush lgb = new LinearGradientBrush();
                // In the brush's default relative coordinates, (.5,0) to (.5,1) runs from the top
                // centre to the bottom centre, so the gradient is vertical. For example, Red over
                // DarkRed shades from red at the top to dark red at the bottom.
                lgb.StartPoint = new Point(.5, 0);
                lgb.EndPoint = new Point(.5, 1);
                lgb.GradientStops = gsc;
                lblPreview.Background = lgb;
                lblPreview.Foreground = new SolidColorBrush(c3);
            }
        }

        /// <summary>
        /// Maps a position 0 to 140 onto the WPF named colours in alphabetical order of their
        /// names: 0 is AliceBlue, 9 is Blue and 140 is YellowGreen. Any other value, including -1
        /// from an empty selection or a failed IndexOf, returns the default Red. The same Red is
        /// also returned for position 113.
        /// </summary>
        private Color retreiveColorByUid(Int32 uid)
        {
            // Value returned when no case matches.
            Color output = Colors.Red;

            switch (uid)
            {
                case 0:
                    {
                        output = Colors.AliceBlue;
                        break;
                    }
                case 1:
                    {
                        output = Colors.AntiqueWhite;
                        break;
                    }
                case 2:
                    {
                        output = Colors.Aqua;
                        break;
                    }
                case 3:
                    {
                        output = Colors.Aquamarine;
                        break;
                    }
                case 4:
                    {
                        output = Colors.Azure;
                        break;
                    }
                case 5:
                    {
                        output = Colors.Beige;
                        break;
                    }
                case 6:
                    {
                        output = Colors.Bisque;
                        break;
                    }
                case 7:
                    {
                        output = Colors.Black;
                        break;
                    }
                case 8:
                    {
                        output = Colors.BlanchedAlmond;
                        break;
                    }
                case 9:
                    {
                        output = Colors.Blue;
                        break;
                    }
                case 10:
                    {
                        output = Colors.BlueViolet;
                        break;
                    }
                case 11:
                    {
                        output = Colors.Brown;
                        break;
                    }
                case 12:
                    {
                        output = Colors.BurlyWood;
                        break;
                    }
                case 13:
                    {
                        output = Colors.CadetBlue;
                        break;
                    }
                case 14:
                    {
                        output = Colors.Chartreuse;
                        break;
                    }
                case 15:
                    {
                        output = Colors.Chocolate;
                        break;
                    }
                case 16:
                    {
                        output = Colors.Coral;
                        break;
                    }
                case 17:
                    {
                        output = Colors.CornflowerBlue;
                        break;
                    }
                case 18:
                    {
                        output = Colors.Cornsilk;
                        break;
                    }
                case 19:
                    {
                        output = Colors.Crimson;
                        break;
                    }
                case 20:
                    {
                        output = Colors.Cyan;
                        break;
                    }
                case 21:
                    {
                        output = Colors.DarkBlue;
                        break;
                    }
                case 22:
                    {
                        output = Colors.DarkCyan;
                        break;
                    }
                case 23:
                    {
                        output = Colors.DarkGoldenrod;
                        break;
                    }
                case 24:
                    {
                        output = Colors.DarkGray;
                        break;
                    }
                case 25:
                    {
                        output = Colors.DarkGreen;
                        break;
                    }
                case 26:
                    {
                        output = Colors.DarkKhaki;
                        break;
                    }
                case 27:
                    {
                        output = Colors.DarkMagenta;
                        break;
                    }
                case 28:
                    {
                        output = Colors.DarkOliveGreen;
                        break;
                    }
                case 29:
                    {
                        output = Colors.DarkOrange;
                        break;
                    }
                case 30:
                    {
                        output = Colors.DarkOrchid;
                        break;
                    }
                case 31:
                    {
                        output = Colors.DarkRed;
                        break;
                    }
                case 32:
                    {
                        output = Colors.DarkSalmon;
                        break;
                    }
                case 33:
                    {
                        output = Colors.DarkSeaGreen;
                        break;
                    }
                case 34:
                    {
                        output = Colors.DarkSlateBlue;
                        break;
                    }
                case 35:
                    {
                        output = Colors.DarkSlateGray;
                        break;
                    }
                case 36:
                    {
                        output = Colors.DarkTurquoise;
                        break;
                    }
                case 37:
                    {
                        output = Colors.DarkViolet;
                        break;
                    }
                case 38:
                    {
                        output = Colors.DeepPink;
                        break;
                    }
                case 39:
                    {
                        output = Colors.DeepSkyBlue;
                        break;
                    }
                case 40:
                    {
                        output = Colors.DimGray;
                        break;
                    }
                case 41:
                    {
                        output = Colors.DodgerBlue;
                        break;
                    }
                case 42:
                    {
                        output = Colors.Firebrick;
                        break;
                    }
                case 43:
                    {
                        output = Colors.FloralWhite;
                        break;
                    }
                case 44:
                    {
                        output = Colors.ForestGreen;
                        break;
                    }
                case 45:
                    {
                        output = Colors.Fuchsia;
                        break;
                    }
                case 46:
                    {
                        output = Colors.Gainsboro;
                        break;
                    }
                case 47:
                    {
                        output = Colors.GhostWhite;
                        break;
                    }
                case 48:
                    {
                        output = Colors.Gold;
                        break;
                    }
                case 49:
                    {
                        output = Colors.Goldenrod;
                        break;
                    }
                case 50:
                    {
                        output = Colors.Gray;
                        break;
                    }
                case 51:
                    {
                        output = Colors.Green;
                        break;
                    }
                case 52:
                    {
                        output = Colors.GreenYellow;
                        break;
                    }
                case 53:
                    {
                        output = Colors.Honeydew;
                        break;
                    }
                case 54:
                    {
                        output = Colors.HotPink;
                        break;
                    }
                case 55:
                    {
                        output = Colors.IndianRed;
                        break;
                    }
                case 56:
                    {
                        output = Colors.Indigo;
                        break;
                    }
                case 57:
                    {
                        output = Colors.Ivory;
                        break;
                    }
                case 58:
                    {
                        output = Colors.Khaki;
                        break;
                    }
                case 59:
                    {
                        output = Colors.Lavender;
                        break;
                    }
                case 60:
                    {
                        output = Colors.LavenderBlush;
                        break;
                    }
                case 61:
                    {
                        output = Colors.LawnGreen;
                        break;
                    }
                case 62:
                    {
                        output = Colors.LemonChiffon;
                        break;
                    }
                case 63:
                    {
                        output = Colors.LightBlue;
                        break;
                    }
                case 64:
                    {
                        output = Colors.LightCoral;
                        break;
                    }
                case 65:
                    {
                        output = Colors.LightCyan;
                        break;
                    }
                case 66:
                    {
                        output = Colors.LightGoldenrodYellow;
                        break;
                    }
                case 67:
                    {
                        output = Colors.LightGray;
                        break;
                    }
                case 68:
                    {
                        output = Colors.LightGreen;
                        break;
                    }
                case 69:
                    {
                        output = Colors.LightPink;
                        break;
                    }
                case 70:
                    {
                        output = Colors.LightSalmon;
                        break;
                    }
                case 71:
                    {
                        output = Colors.LightSeaGreen;
                        break;
                    }
                case 72:
                    {
                        output = Colors.LightSkyBlue;
                        break;
                    }
                case 73:
                    {
                        output = Colors.LightSlateGray;
                        break;
                    }
                case 74:
                    {
                        output = Colors.LightSteelBlue;
                        break;
                    }
                case 75:
                    {
                        output = Colors.LightYellow;
                        break;
                    }
                case 76:
                    {
                        output = Colors.Lime;
                        break;
                    }
                case 77:
                    {
                        output = Colors.LimeGreen;
                        break;
                    }
                case 78:
                    {
                        output = Colors.Linen;
                        break;
                    }
                case 79:
                    {
                        output = Colors.Magenta;
                        break;
                    }
                case 80:
                    {
                        output = Colors.Maroon;
                        break;
                    }
                case 81:
                    {
                        output = Colors.MediumAquamarine;
                        break;
                    }
                case 82:
                    {
                        output = Colors.MediumBlue;
                        break;
                    }
                case 83:
                    {
                        output = Colors.MediumOrchid;
                        break;
                    }
                case 84:
                    {
                        output = Colors.MediumPurple;
                        break;
                    }
                case 85:
                    {
                        output = Colors.MediumSeaGreen;
                        break;
                    }
                case 86:
                    {
                        output = Colors.MediumSlateBlue;
                        break;
                    }
                case 87:
                    {
                        output = Colors.MediumSpringGreen;
                        break;
                    }
                case 88:
                    {
                        output = Colors.MediumTurquoise;
                        break;
                    }
                case 89:
                    {
                        output = Colors.MediumVioletRed;
                        break;
                    }
                case 90:
                    {
                        output = Colors.MidnightBlue;
                        break;
                    }
                case 91:
                    {
                        output = Colors.MintCream;
                        break;
                    }
                case 92:
                    {
                        output = Colors.MistyRose;
                        break;
                    }
                case 93:
                    {
                        output = Colors.Moccasin;
                        break;
                    }
                case 94:
                    {
                        output = Colors.NavajoWhite;
                        break;
                    }
                case 95:
                    {
                        output = Colors.Navy;
                        break;
                    }
                case 96:
                    {
                        output = Colors.OldLace;
                        break;
                    }
                case 97:
                    {
                        output = Colors.Olive;
                        break;
                    }
                case 98:
                    {
                        output = Colors.OliveDrab;
                        break;
                    }
                case 99:
                    {
                        output = Colors.Orange;
                        break;
                    }
                case 100:
                    {
                        output = Colors.OrangeRed;
                        break;
                    }
                case 101:
                    {
                        output = Colors.Orchid;
                        break;
                    }
                case 102:
                    {
                        output = Colors.PaleGoldenrod;
                        break;
                    }
                case 103:
                    {
                        output = Colors.PaleGreen;
                        break;
                    }
                case 104:
                    {
                        output = Colors.PaleTurquoise;
                        break;
                    }
                case 105:
                    {
                        output = Colors.PaleVioletRed;
                        break;
                    }
                case 106:
                    {
                        output = Colors.PapayaWhip;
                        break;
                    }
                case 107:
                    {
                        output = Colors.PeachPuff;
                        break;
                    }
                case 108:
                    {
                        output = Colors.Peru;
                        break;
                    }
                case 109:
                    {
                        output = Colors.Pink;
                        break;
                    }
                case 110:
                    {
                        output = Colors.Plum;
                        break;
                    }
                case 111:
                    {
                        output = Colors.PowderBlue;
                        break;
                    }
                case 112:
                    {
                        output = Colors.Purple;
                        break;
                    }
                case 113:
                    {
                        output = Colors.Red;
                        break;
                    }
                case 114:
                    {
                        output = Colors.RosyBrown;
                        break;
                    }
                case 115:
                    {
                        output = Colors.RoyalBlue;
                        break;
                    }
                case 116:
                    {
                        output = Colors.SaddleBrown;
                        break;
                    }
                case 117:
                    {
                        output = Colors.Salmon;
                        break;
                    }
                case 118:
                    {
                        output = Colors.SandyBrown;
                        break;
                    }
                case 119:
                    {
                        output = Colors.SeaGreen;
                        break;
                    }
                case 120:
                    {
                        output = Colors.SeaShell;
                        break;
                    }
                case 121:
                    {
                        output = Colors.Sienna;
                        break;
                    }
                case 122:
                    {
                        output = Colors.Silver;
                        break;
                    }
                case 123:
                    {
                        output = Colors.SkyBlue;
                        break;
                    }
                case 124:
                    {
                        output = Colors.SlateBlue;
                        break;
                    }
                case 125:
                    {
                        output = Colors.SlateGray;
                        break;
                    }
                case 126:
                    {
                        output = Colors.Snow;
                        break;
                    }
                case 127:
                    {
                        output = Colors.SpringGreen;
                        break;
                    }
                case 128:
                    {
                        output = Colors.SteelBlue;
                        break;
                    }
                case 129:
                    {
                        output = Colors.Tan;
                        break;
                    }
                case 130:
                    {
                        output = Colors.Teal;
                        break;
                    }
                case 131:
                    {
                        output = Colors.Thistle;
                        break;
                    }
                case 132:
                    {
                        output = Colors.Tomato;
                        break;
                    }
                case 133:
                    {
                        // Transparent has alpha 0 with RGB 255,255,255, so the preview shows
                        // nothing for this colour, while the add handler stores only the
                        // 255,255,255 components.
                        output = Colors.Transparent;
                        break;
                    }
                case 134:
                    {
                        output = Colors.Turquoise;
                        break;
                    }
                case 135:
                    {
                        output = Colors.Violet;
                        break;
                    }
                case 136:
                    {
                        output = Colors.Wheat;
                        break;
                    }
                case 137:
                    {
                        output = Colors.White;
                        break;
                    }
                case 138:
                    {
                        output = Colors.WhiteSmoke;
                        break;
                    }
                case 139:
                    {
                        output = Colors.Yellow;
                        break;
                    }
                case 140:
                    {
                        output = Colors.YellowGreen;
                        break;
                    }

            }

            // Only one case can match, and every case breaks, so this returns either that case's
            // colour or the default Red.
            return output;

        }

        /// <summary>
        /// Resets the editor, replaces the in-memory list with the saved one (discarding unsaved
        /// adds and removes), then hides the window rather than closing it, so the same window
        /// object can be shown again.
        /// </summary>
        private void closeForm()
        {
            this.initializeConfigContent();
            MMRegistryHelper registryHelper = new MMRegistryHelper(_applicationTitle);
            // A null result means no value has been stored; in that case the current list and grid
            // are left as they are.
            Object resp = registryHelper.getValue("Tab Configuration");

            if (resp != null)
            {
                DataGridDataHelper dataGridHelper = new DataGridDataHelper();
                // Replaces the field with a newly deserialized list, so a list passed to the ref
                // constructor is no longer the one edited from here on.
                this._tabConfiguration = dataGridHelper.deserialize(resp.ToString());
                this.dgUserConfiguration.ItemsSource = _tabConfiguration;
                dgUserConfiguration.Items.Refresh();
            }

            // Hiding keeps the window and its state alive; the constructors also start it hidden.
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// One-time setup run from both constructors: it gives the three image buttons a hand
        /// cursor, loads the about text from resources, then runs the shared reset, which also
        /// writes and loads the images.
        /// </summary>
        private void formLoaded()
        {
            WindowConfigurationButton.Cursor = Cursors.Hand;
            AboutButton.Cursor = Cursors.Hand;
            CloseButton.Cursor = Cursors.Hand;

            lblAbout.Text = Properties.Resources.AboutString;

            this.initializeConfigContent();
        }

        /// <summary>
        /// Resets the configuration panel to defaults. Called from formLoaded, the configuration
        /// button and closeForm, so each of those writes a fresh set of temporary images through
        /// createImages.
        /// </summary>
        private void initializeConfigContent()
        {
            // Cleared first so that the selection changes made below do not trigger changePreview
            // while the combos hold a mix of old and new selections.
            this.loaded = false;
            // Explains the tab title pattern the rules are matched against: file name, then
            // server, database and user in the shown layout.
            this.lblWarning.Content = "This feature requires that the tab has information as follows \"[filename].sql - [Server]. [Database] ([User])\"";

            this.AboutContent.Visibility = Visibility.Hidden;
            btnCloseAbout.Visibility = Visibility.Hidden;
            this.ConfigContent.Visibility = Visibility.Visible;



            // Setting IsChecked to false raises Unchecked only when the box was checked. The
            // explicit clear and disable below also cover boxes that were already unchecked, where
            // no event fires.
            chkUser.IsChecked = false;
            txtUser.Text = "";
            txtUser.IsEnabled = false;

            chkServer.IsChecked = false;
            txtServer.Text = "";
            txtServer.IsEnabled = false;

            chkDatabase.IsChecked = false;
            txtDatabase.Text = "";
            txtDatabase.IsEnabled = false;

            // Selects the combo items whose value equals these strings. The preview is then
            // painted by hand with the matching colours, because changePreview is idle while
            // loaded is false.
            cmbFirstBackColor.SelectedValue = "Red";
            cmbSecondBackColor.SelectedValue = "Dark Red";
            cmbForeColor.SelectedValue = "White";

            // Builds the same top-to-bottom gradient as changePreview, using the default red, dark
            // red and white.
            GradientStopCollection gsc = new GradientStopCollection(2);
            gsc.Add(new GradientStop(Colors.Red, 0));
            gsc.Add(new GradientStop(Colors.DarkRed, 1));

            LinearGradientBrush lgb = new LinearGradientBrush();
            lgb.StartPoint = new Point(.5, 0);
            lgb.EndPoint = new Point(.5, 1);
            lgb.GradientStops = gsc;
            lblPreview.Background = lgb;
            lblPreview.Foreground = new SolidColorBrush(Colors.White);

            // Re-enables live preview updates now that the defaults are set.
            this.loaded = true;
            // createImages must come first, because setImages builds its URIs from the paths that
            // createImages stores.
            createImages();
            setImages();
            // The grid is rebound only when the list has rows; for a null or empty list the grid
            // keeps whatever source it already had.
            if (_tabConfiguration != null && _tabConfiguration.Count > 0)
            {
                this.dgUserConfiguration.ItemsSource = _tabConfiguration;
                dgUserConfiguration.Items.Refresh();
            }
        }

        /// <summary>
        /// Loads the four normal-state images from the TEMP files just written. Each bitmap is
        /// created with BeginInit, UriSource and EndInit, and the source must be set between the
        /// two calls.
        /// </summary>
        private void setImages()
        {
            BitmapImage bmp = null;

            bmp = new BitmapImage();
            bmp.BeginInit();
            // UriKind.Absolute requires a rooted path, which the path combined with TEMP gives
            // when TEMP holds an absolute directory.
            bmp.UriSource = new Uri(imageLocations.Logo, UriKind.Absolute);
            bmp.EndInit();
            Logo.Source = bmp;

            bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.UriSource = new Uri(imageLocations.WindowConfigurationButton, UriKind.Absolute);
            bmp.EndInit();
            WindowConfigurationButton.Source = bmp;

            bmp = new BitmapImage();
            bmp.BeginInit();  
            bmp.UriSource = new Uri(imageLocations.AboutButton, UriKind.Absolute);
            bmp.EndInit();
            AboutButton.Source = bmp;

            bmp = new BitmapImage();
            bmp.BeginInit(); 
            bmp.UriSource = new Uri(imageLocations.CloseButton, UriKind.Absolute);
            bmp.EndInit();
            CloseButton.Source = bmp;
        }

        /// <summary>
        /// Hover swaps each image button to its Active file; the matching mouse-out handler
        /// restores the normal file. Each swap builds a new BitmapImage from the paths set by
        /// createImages.
        /// </summary>
        private void OnAboutButtonMouseOver(object sender, MouseEventArgs e)
        {
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.UriSource = new Uri(imageLocations.AboutButtonActive, UriKind.Absolute);
            bmp.EndInit();
            AboutButton.Source = bmp;
        }

        /// <summary>
        /// Restores the normal About image after the hover image.
        /// </summary>
        private void OnAboutButtonMouseOut(object sender, MouseEventArgs e)
        {
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.UriSource = new Uri(imageLocations.AboutButton, UriKind.Absolute);
            bmp.EndInit();
            AboutButton.Source = bmp;
        }

        /// <summary>
        /// Configuration button counterpart of the About hover swap.
        /// </summary>
        private void OnConfigurationButtonMouseOver(object sender, MouseEventArgs e)
        {
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.UriSource = new Uri(imageLocations.WindowConfigurationButtonActive, UriKind.Absolute);
            bmp.EndInit();
            WindowConfigurationButton.Source = bmp;
        }

        /// <summary>
        /// Restores the normal configuration button image.
        /// </summary>
        private void OnConfigurationButtonMouseOut(object sender, MouseEventArgs e)
        {
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.UriSource = new Uri(imageLocations.WindowConfigurationButton, UriKind.Absolute);
            bmp.EndInit();
            WindowConfigurationButton.Source = bmp;
        }

        /// <summary>
        /// Close button counterpart of the hover swap.
        /// </summary>
        private void OnCloseButtonMouseOver(object sender, MouseEventArgs e)
        {
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.UriSource = new Uri(imageLocations.CloseButtonActive, UriKind.Absolute);
            bmp.EndInit();
            CloseButton.Source = bmp;
        }

        /// <summary>
        /// Restores the normal close button image.
        /// </summary>
        private void OnCloseButtonMouseOut(object sender, MouseEventArgs e)
        {
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.UriSource = new Uri(imageLocations.CloseButton, UriKind.Absolute);
            bmp.EndInit();
            CloseButton.Source = bmp;
        }

        /// <summary>
        /// Saves seven embedded bitmaps as PNG files in the TEMP folder and records their paths.
        /// Names end in a timestamp formatted as yyyy-MM-dd_HH-mm-ss-fff, so calls made at
        /// different milliseconds create new files instead of overwriting the earlier set.
        /// </summary>
        private void createImages()
        {
            // If the TEMP variable is not set, GetEnvironmentVariable returns null and
            // Path.Combine throws ArgumentNullException, which stops the reset that called this
            // method.
            imageLocations.Logo = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), String.Format("MM_TempFile_WindowLogo_{0:yyyy-MM-dd_HH-mm-ss-fff}.png", DateTime.Now));
            imageLocations.WindowConfigurationButton = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), String.Format("MM_TempFile_WindowConfigurationButton_{0:yyyy-MM-dd_HH-mm-ss-fff}.png", DateTime.Now));
            imageLocations.WindowConfigurationButtonActive = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), String.Format("MM_TempFile_WindowConfigurationButtonActive_{0:yyyy-MM-dd_HH-mm-ss-fff}.png", DateTime.Now));
            imageLocations.AboutButton = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), String.Format("MM_TempFile_AboutButton_{0:yyyy-MM-dd_HH-mm-ss-fff}.png", DateTime.Now));
            imageLocations.AboutButtonActive = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), String.Format("MM_TempFile_AboutButtonActive_{0:yyyy-MM-dd_HH-mm-ss-fff}.png", DateTime.Now));
            imageLocations.CloseButton = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), String.Format("MM_TempFile_CloseButton_{0:yyyy-MM-dd_HH-mm-ss-fff}.png", DateTime.Now));
            imageLocations.CloseButtonActive = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), String.Format("MM_TempFile_CloseButtonActive_{0:yyyy-MM-dd_HH-mm-ss-fff}.png", DateTime.Now));

            // Each System.Drawing image is written to the path recorded just above for it; a
            // failed write throws before setImages runs.
            Properties.Resources.WindowLogo.Save(imageLocations.Logo, System.Drawing.Imaging.ImageFormat.Png);
            Properties.Resources.configButton.Save(imageLocations.WindowConfigurationButton, System.Drawing.Imaging.ImageFormat.Png);
            Properties.Resources.configButtonActive.Save(imageLocations.WindowConfigurationButtonActive, System.Drawing.Imaging.ImageFormat.Png);
            Properties.Resources.about.Save(imageLocations.AboutButton, System.Drawing.Imaging.ImageFormat.Png);
            Properties.Resources.aboutActive.Save(imageLocations.AboutButtonActive, System.Drawing.Imaging.ImageFormat.Png);
            Properties.Resources.CloseButton.Save(imageLocations.CloseButton, System.Drawing.Imaging.ImageFormat.Png);
            Properties.Resources.CloseButtonActive.Save(imageLocations.CloseButtonActive, System.Drawing.Imaging.ImageFormat.Png);
           
        }

        /// <summary>
        /// Each check box's Checked and Unchecked handlers pass its own text box to changeChecking,
        /// which works out the state from the check box itself.
        /// </summary>
        private void OnchkUserChecked(object sender, RoutedEventArgs e)
        {
            this.changeChecking(ref chkUser, ref txtUser);
        }

        private void OnchkUserUnchecked(object sender, RoutedEventArgs e)
        {
            this.changeChecking(ref chkUser, ref txtUser);
        }

        private void OnchkServerChecked(object sender, RoutedEventArgs e)
        {
            this.changeChecking(ref chkServer, ref txtServer);
        }

        private void OnchkServerUnchecked(object sender, RoutedEventArgs e)
        {
            this.changeChecking(ref chkServer, ref txtServer);
        }

        private void OnchkDatabaseChecked(object sender, RoutedEventArgs e)
        {
            this.changeChecking(ref chkDatabase, ref txtDatabase);
        }

        private void OnchkDatabaseUnchecked(object sender, RoutedEventArgs e)
        {
            this.changeChecking(ref chkDatabase, ref txtDatabase);
        }

        /// <summary>
        /// Enables the text box only when IsChecked is true; the indeterminate null state counts as
        /// unchecked. The text is cleared on every toggle, so an unchecked condition is always
        /// empty and the add handler stores it as "-".
        /// </summary>
        private void changeChecking(ref CheckBox chk, ref TextBox txt)
        {
            txt.IsEnabled = (chk.IsChecked.HasValue && chk.IsChecked.Value);
            txt.Text = "";
        }


        #region Mouse Drag and Drop

        /// <summary>
        /// Set by mouse-down and cleared by stopDragAndDrop; mouse-move moves the window only while
        /// it is true.
        /// </summary>
        private Boolean dragging;
        /// <summary>
        /// Cursor position relative to the window at the moment of the grab; null whenever no drag
        /// is active.
        /// </summary>
        private Point? initialMousePosistion;

        /// <summary>
        /// The grab offset is recorded only on the first mouse-down since the last stop, so
        /// repeated downs during one drag keep the original offset.
        /// </summary>
        private void OnWindowMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!initialMousePosistion.HasValue)
            {
                initialMousePosistion = e.GetPosition(this);
            }
            dragging = true;
        }

        /// <summary>
        /// Releasing either button ends the drag; the right-button handler below does the same.
        /// </summary>
        private void OnWindowMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.stopDragAndDrop();
        }

        private void OnWindowMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.stopDragAndDrop();
        }

        /// <summary>
        /// Leaving the window also ends the drag, so the next mouse-down records a new offset.
        /// </summary>
        private void OnWindowMouseLeave(object sender, DragEventArgs e)
        {
            this.stopDragAndDrop();
        }

        /// <summary>
        /// Moves the window so the grabbed point stays under the cursor. The position from
        /// Mouse.getCursorPosition is treated as being in the coordinates that Top and Left use.
        /// </summary>
        private void OnWindowMouseMove(object sender, MouseEventArgs e)
        {
            if (dragging && initialMousePosistion.HasValue)
            {
                var position = Mouse.getCursorPosition();
                var initialPosition = (initialMousePosistion.HasValue) ? initialMousePosistion.Value : new Point();

                // Top-left is the cursor position minus the grab offset. For example, a cursor at
                // (500,300) with the window grabbed at (40,10) gives Left 460 and Top 290.
                this.Top = position.Y - initialPosition.Y;
                this.Left = position.X - initialPosition.X;
            }
        }

        /// <summary>
        /// Clears both the flag and the offset, so the next mouse-down starts a fresh drag with a
        /// new offset.
        /// </summary>
        private void stopDragAndDrop()
        {
            dragging = false;
            initialMousePosistion = null;
        }
        #endregion
    }
}

/*
 * Drives a properties panel for the selected shape node's text. It exposes font sizes, vertical
 * alignment names and four horizontal alignment flags. It writes panel edits straight onto the
 * node and raises change notices so the bound controls refresh.
 */
using System;
using System.Windows.Media;
using Torvoza.Galtenix.Classes;
using MindFusion.Diagramming.Wpf;
using System.Windows;
using Frontend.Infrastructure.Commands;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    internal class BasicNodePropertiesViewModel : PropertiesViewModel
    {
        #region ctors

        public BasicNodePropertiesViewModel(Project p, bool ReadOnly) : base(p, ReadOnly)
        {
            // Sizes 8 through 40: index 0 holds 8 and index 32 holds 40.
            FontSizes = new double[33];
            for (var i = 0; i < FontSizes.Length; i++)
                FontSizes[i] = i + 8;

            SetTextAlignment = new DelegateCommand(TextAlignmentChanged);

            // The panel offers alignment names as strings, listed as Bottom, Center, Top. The
            // setter below parses them back into AlignmentY.
            TextVerticalAlignments = new[] { AlignmentY.Bottom.ToString(), AlignmentY.Center.ToString(), AlignmentY.Top.ToString() };
        }

        #endregion ctors

        #region props

        public bool CenterButtonChecked
        {
            get { return _shapeNode.TextAlignment == TextAlignment.Center; }
        }

        public double[] FontSizes { get; private set; }

        public bool JustifyButtonChecked
        {
            get { return _shapeNode.TextAlignment == TextAlignment.Justify; }
        }

        public bool LeftButtonChecked
        {
            get { return _shapeNode.TextAlignment == TextAlignment.Left; }
        }

        public bool RightButtonChecked
        {
            get { return _shapeNode.TextAlignment == TextAlignment.Right; }
        }

        public string SelectedTextVerticalAlignment
        {
            get { return _selectedTextVerticalAlignment; }
            set 
            {
                _selectedTextVerticalAlignment = value;

                // A null selection, as when a list is cleared, leaves the node unchanged.
                if (_selectedTextVerticalAlignment != null)
                {
                    // Enum.Parse throws if the string is not an AlignmentY member name.
                    var verticalAlignment = (AlignmentY)Enum.Parse(typeof(AlignmentY), _selectedTextVerticalAlignment);
                    _shapeNode.TextVerticalAlignment = verticalAlignment;
                }
            }
        }

        public DelegateCommand SetTextAlignment { get; private set; }

        public string[] TextVerticalAlignments { get; private set; }

        #endregion props

        /// <summary>
        /// CurrentObject must be a ShapeNode; any other type makes the cast throw.
        /// </summary>
        protected override void OnCurrentObjectChanged()
        {
            _shapeNode = (ShapeNode)CurrentObject;

            // The backing field is set instead of the property, so loading a node's value does not
            // run the setter and write it back onto the node.
            _selectedTextVerticalAlignment = _shapeNode.TextVerticalAlignment.ToString();
            OnPropertyChanged("SelectedTextVerticalAlignment");
            OnPropertyChanged("LeftButtonChecked");
            OnPropertyChanged("CenterButtonChecked");
            OnPropertyChanged("RightButtonChecked");
            OnPropertyChanged("JustifyButtonChecked");
        }

        private void TextAlignmentChanged(object param)
        {
            // The command parameter must be a TextAlignment member name, such as "Justify". Other
            // text makes Enum.Parse throw.
            var textAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), (string)param);
            var currentObject = (ShapeNode)this.CurrentObject;

            currentObject.TextAlignment = textAlignment;
            // All four flags are raised together because changing the alignment can uncheck one
            // button and check another.
            OnPropertyChanged("LeftButtonChecked");
            OnPropertyChanged("CenterButtonChecked");
            OnPropertyChanged("RightButtonChecked");
            OnPropertyChanged("JustifyButtonChecked");
        }

        #region fields

        private ShapeNode _shapeNode;

        private string _selectedTextVerticalAlignment;

        #endregion fields
    }
}

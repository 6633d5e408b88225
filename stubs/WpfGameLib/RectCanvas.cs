// Stand-in for the maker's WpfGameLib.RectCanvas, which can't be had: a WPF Canvas that holds
// named rectangles and labels at given positions. Only the members the game calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfGameLib
{
    public class RectCanvas : Canvas
    {
        /// <summary>
        /// A rectangle of the image's own size, filled with the image.
        /// </summary>
        public static Rectangle CreateImageRectangle(ImageSource aImage, string aName, string aTag)
        {
            return CreateImageRectangle(new ImageBrush(aImage), (int)aImage.Width, (int)aImage.Height, aName, aTag);
        }

        public static Rectangle CreateImageRectangle(Brush aFill, int aWidth, int aHeight, string aName, string aTag)
        {
            return new Rectangle() { Fill = aFill, Width = aWidth, Height = aHeight, Name = aName, Tag = aTag };
        }

        public static VisualBrush CreateVisualBrush(Visual aVisual)
        {
            return new VisualBrush(aVisual);
        }

        public bool AddShapeToCanvas(Shape aShape, double aX, double aY, int aZ, out string aReason)
        {
            return AddToCanvas(aShape, aX, aY, aZ, out aReason);
        }

        public bool AddLabelToCanvas(Label aLabel, double aX, double aY, int aZ, out string aReason)
        {
            return AddToCanvas(aLabel, aX, aY, aZ, out aReason);
        }

        public void RemoveLabelByName(string aName)
        {
            RemoveByName<Label>(aName);
        }

        public void RemoveShapeByName(string aName)
        {
            RemoveByName<Shape>(aName);
        }

        /// <summary>
        /// False, with the reason, when the element already sits in another panel.
        /// </summary>
        private bool AddToCanvas(FrameworkElement aElement, double aX, double aY, int aZ, out string aReason)
        {
            if (aElement.Parent != null)
            {
                aReason = "'" + aElement.Name + "' already has a parent";
                return false;
            }

            SetLeft(aElement, aX);
            SetTop(aElement, aY);
            SetZIndex(aElement, aZ);
            Children.Add(aElement);
            aReason = null;
            return true;
        }

        private void RemoveByName<T>(string aName) where T : FrameworkElement
        {
            for (int i = Children.Count - 1; i >= 0; i--)
            {
                if (Children[i] is T element && element.Name == aName)
                    Children.RemoveAt(i);
            }
        }
    }
}

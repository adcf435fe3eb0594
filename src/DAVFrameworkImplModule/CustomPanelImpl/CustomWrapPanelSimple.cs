/*
 * Lays out children in rows on a column grid whose column count is the panel width divided by a
 * minimum child width from LayoutParam, at least 1, with no cap or search by the children's
 * weights. Each child spans columns equal to its CustomPanel.GetColumnWeight, and a new row starts
 * when the next child would overflow the current row. MeasureOverride measures children and sums
 * row heights; ArrangeOverride recomputes the same count, repeats the wrapping and passes each row
 * to arrangeRow, which uses the DesiredSize heights from measuring. The class is exported through
 * MEF as an ILayoutManager.
 */
using CommonUIInterface.CustomPanels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;

namespace DAVFrameworkImplModule.CustomPanelImpl
{
    [Export(typeof(ILayoutManager))]
    public class CustomWrapPanelSimple : ILayoutManager
    {
        object _layoutParam;

        /// <summary>
        /// A string that parses as a number in the current culture gives the minimum column width;
        /// null, a non-string value or unparsable text yields 0.
        /// </summary>
        public double MinChildWidth
        {
            get
            {
                double ret = 0;
                double.TryParse(LayoutParam as string, out ret);
                return ret;
            }
        }

        public Size MeasureOverride(Size constraint, UIElementCollection internalChildren)
        {
            UIElementCollection _items = internalChildren;
            // first use the viewsizelimits constraint as the basis
            var width = constraint.Width;
            var totalWeight = _items.Cast<UIElement>().Sum(x => CustomPanel.GetColumnWeight(x));

            var columnCnt = GetColumnCount(constraint, totalWeight);

            columnCnt = CalcOptColCnt(_items.Cast<UIElement>().Select(x => CustomPanel.GetColumnWeight(x)), columnCnt);
            Size childConstraints = new Size();
            // Each child gets its weight times one column's width, which is reduced by 0.5 so that
            // rounding cannot push a full row past the panel width.
            childConstraints.Width = Math.Max(constraint.Width, MinChildWidth) / columnCnt - 0.5;
            childConstraints.Height = constraint.Height;
            double x = 0;
            double accY = 0;
            int rowWidth = 0;
            // measure all children
            for (int i = 0; i < _items.Count; i++)
            {
                var child = _items[i];
                // Measuring before the wrap check makes the child's DesiredSize height current for
                // the row height below.
                child.Measure(new Size(childConstraints.Width * CustomPanel.GetColumnWeight(child), childConstraints.Height));
                // multiple items can occopy the same row, so we calculate the positions to determin the maxWidth
                if (rowWidth + CustomPanel.GetColumnWeight(child) > columnCnt)
                {
                    // A finished row adds its tallest child; with 3 columns and weights 2, 2, 1 of
                    // heights 40, 30, 20, rows are [2] and [2, 1] and the total height is 70.
                    accY += x + 0;
                    x = 0;
                    rowWidth = 0;
                }
                rowWidth += CustomPanel.GetColumnWeight(child);
                x = Math.Max(x, child.DesiredSize.Height);
            }
            accY += x;
            // With an unbounded width the panel asks for its widest measured child or the minimum
            // column width, whichever is larger, and DefaultIfEmpty makes an empty panel give 0
            // before that comparison; a bounded width is reported as itself or the minimum,
            // whichever is larger.
            return new Size() { Height = accY, Width = double.IsInfinity(constraint.Width) ? Math.Max(MinChildWidth, _items.Cast<UIElement>().Select(c => c.DesiredSize.Width).DefaultIfEmpty(0).Max()) : Math.Max(constraint.Width, MinChildWidth) };
        }

        private int CalcQuality(IEnumerable<int> weights, int maxColCnt, int colCnt)
        {
            // need more colums than we have 
            if (weights.Max() > colCnt) return int.MaxValue;
            int quality = 0;
            int curColCnt = 0;
            foreach (var w in weights)
            {
                if (curColCnt + w > colCnt)
                {
                    // need a new row
                    quality += (colCnt - curColCnt) * 2;
                    curColCnt = 0;
                }
                curColCnt += w;
            }
            quality += (colCnt - curColCnt) * 2;
            return quality;
        }

        private int CalcOptColCnt(IEnumerable<int> weights, int maxColCnt)
        {
            // Returns the width-based count unchanged, so the weights never change the number of
            // columns.
            return maxColCnt;
        }



        public Size ArrangeOverride(Size constraint, UIElementCollection internalChildren)
        {
            UIElementCollection _items = internalChildren;
            // first use the viewsizelimits constraint as the basis
            var width = constraint.Width;


            var totalWeight = _items.Cast<UIElement>().Sum(x => CustomPanel.GetColumnWeight(x));
            var columnCnt = GetColumnCount(constraint, totalWeight);
            columnCnt = CalcOptColCnt(_items.Cast<UIElement>().Select(x => CustomPanel.GetColumnWeight(x)), columnCnt);

            // Column width for arranging is the arranged width over the column count, less 0.1;
            // 900 wide with 3 columns gives 299.9.
            double baseColumnWidth = constraint.Width / columnCnt - 0.1;

            Size childConstraints = new Size();
            childConstraints.Width = Math.Max(constraint.Width, MinChildWidth) / columnCnt - 0.5;
            childConstraints.Height = constraint.Height;
            double x = 0;
            double y = 0;
            int rowWidth = 0;
            int start = 0;
            for (int i = 0; i < _items.Count; i++)
            {
                var child = _items[i];
                // multiple items can occopy the same row, so we calculate the positions to determin the maxWidth
                if (rowWidth + CustomPanel.GetColumnWeight(child) > columnCnt)
                {
                    // Children start through i - 1 form the finished row; an overflowing first
                    // child gives an empty range here.
                    arrangeRow(y, baseColumnWidth, start, i, constraint, internalChildren);
                    start = i;
                    y += x;
                    x = 0;
                    rowWidth = 0;
                }
                rowWidth += CustomPanel.GetColumnWeight(child);
                x = Math.Max(x, child.DesiredSize.Height);
            }
            // Places the last open row; with no children the range is empty.
            arrangeRow(y, baseColumnWidth, start, _items.Count, constraint, internalChildren);
            return constraint;
        }

        /// <summary>
        /// Gives every child in the row the tallest desired height among them and places them left
        /// to right, each weight times the column width wide; weights 2 and 1 at 299.9 give widths
        /// 599.8 and 299.9.
        /// </summary>
        private void arrangeRow(double accumulatedHeight, double baseColumnWidth, int start, int end, Size arrangeBounds, UIElementCollection internalChildren)
        {
            double x = 0;
            UIElementCollection _items = internalChildren;
            var maxCrossSize = 0.0;
            UIElement child;
            // get maxHight
            for (int i = start; i < end; i++)
            {
                child = _items[i];
                maxCrossSize = Math.Max(maxCrossSize, child.DesiredSize.Height);
            }
            for (int i = start; i < end; i++)
            {
                child = _items[i];

                Size childDesiredSize = child.DesiredSize;
                {
                    childDesiredSize.Width = baseColumnWidth * CustomPanel.GetColumnWeight(child);
                    child.Arrange(new Rect(x, accumulatedHeight, childDesiredSize.Width, maxCrossSize));

                    // update the accumulated offset panelingOffset *for the next item*
                    x += childDesiredSize.Width;
                }
            }

        }


        /// <summary>
        /// Width 1000 with minimum 300 gives 3, and width 200 truncates to 0 and is raised to 1; a
        /// single weight-1 child in 3 columns therefore gets one third of the width.
        /// </summary>
        private int GetColumnCount(Size arrangeBounds, int elementsCount)
        {
            int cnt = (int)(arrangeBounds.Width / MinChildWidth);
            cnt = cnt <= 0 ? 1 : cnt;
            return cnt;
        }

        public object LayoutParam
        {
            get
            {
                return _layoutParam;
            }
            set
            {
                _layoutParam = value;
            }
        }
    }
}

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfGameLib;

namespace ProvisioningCenter
{
  /// <summary>
  /// The map board: shows NumVisibleRows x NumVisibleCols squares of a board of NumRows x NumCols
  /// squares on the canvas gc, with UpperLeftPosition the board square (X = column, Y = row) in
  /// the top-left display cell. The owner draws the squares (RedrawAllSquares) and moves the view;
  /// the board reports the mouse, the wheel, drops, scroll buttons and size changes as events.
  /// </summary>
  public partial class SquareDisplayBoardUc : UserControl
  {
    public enum ScrollType { UP, DOWN, LEFT, RIGHT, UP_LEFT1, UP_LEFT2, UP_RIGHT1, UP_RIGHT2, DOWN_LEFT1, DOWN_LEFT2, DOWN_RIGHT1, DOWN_RIGHT2, UP_LEFT_DOUBLE, UP_RIGHT_DOUBLE, DOWN_LEFT_DOUBLE, DOWN_RIGHT_DOUBLE }

    /// <summary>The board's size changed; SelectedObject is the SizeChangedEventArgs.</summary>
    public event EventHandler<SelectEventArgs> OnSizeChanged;
    /// <summary>The mouse events carry, as SelectedObject, the display cell under the mouse as a
    /// System.Drawing.Point? (X = display column, Y = display row), or null when no board square
    /// is there; DisplayToBoardCoord turns it into the board square.</summary>
    public event EventHandler<SelectEventArgs> OnSdMouseMove;
    public event EventHandler<SelectEventArgs> OnSdMouseLeave;
    public event EventHandler<SelectEventArgs> OnLeftButtonUp;
    public event EventHandler<SelectEventArgs> OnRightButtonUp;
    /// <summary>A scroll button was clicked; SelectedObject is its ScrollType.</summary>
    public event EventHandler<SelectEventArgs> OnScrollButton;
    /// <summary>The wheel turned over the board; SelectedObject is the int delta.</summary>
    public event EventHandler<SelectEventArgs> OnSdMouseWheel;
    /// <summary>Something was dropped on the canvas. e.Source is the shape dropped on (a unit's
    /// rectangle, named "bmaptag_row_col" with the board square) or gc itself.
    /// 'new' because UIElement has a protected virtual method of this name.</summary>
    public new event DragEventHandler OnDrop;

    public int NumRows { get; private set; }
    public int NumCols { get; private set; }
    public int NumVisibleRows { get; private set; }
    public int NumVisibleCols { get; private set; }

    // The owner's check: false for a scroll that is impossible from the current position.
    private Func<ScrollType, bool> mCanScroll;
    private int mSquareWidth = 1;
    private int mSquareHeight = 1;
    private System.Drawing.Point mUpperLeft;

    public SquareDisplayBoardUc()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Sets the board size (aNumRows x aNumCols), the squares shown until the board is laid out
    /// (aNumVisibleRows x aNumVisibleCols), the square size in pixels, and the check that says
    /// which scroll buttons can move the view.
    /// </summary>
    public void Init(Func<ScrollType, bool> aCanScroll, int aNumRows, int aNumCols,
                     int aNumVisibleRows, int aNumVisibleCols, int aSquareWidth, int aSquareHeight)
    {
      this.mCanScroll = aCanScroll;
      this.NumRows = aNumRows;
      this.NumCols = aNumCols;
      this.NumVisibleRows = aNumVisibleRows;
      this.NumVisibleCols = aNumVisibleCols;
      this.SetSquareSize(aSquareWidth, aSquareHeight);
    }

    public Brush BackgroundBrush
    {
      get { return this.gc.Background; }
      set { this.gc.Background = value; }
    }

    /// <summary>
    /// The board square shown in the top-left display cell. Kept on the board: set values are
    /// clamped to 0..NumCols-NumVisibleCols and 0..NumRows-NumVisibleRows.
    /// </summary>
    public System.Drawing.Point UpperLeftPosition
    {
      get { return this.mUpperLeft; }
      set {
        this.mUpperLeft = new System.Drawing.Point(Math.Max(0, Math.Min(value.X, this.NumCols - this.NumVisibleCols)),
                                                   Math.Max(0, Math.Min(value.Y, this.NumRows - this.NumVisibleRows)));
      }
    }

    public void SetBoardSize(int aNumRows, int aNumCols)
    {
      this.NumRows = aNumRows;
      this.NumCols = aNumCols;
      this.SetNumberVisibleRowsCols();
    }

    /// <summary>
    /// The zoom's square height. Changes nothing: MainWindow draws every square at the size it
    /// last gave to SetSquareSize(aWidth, aHeight), so the squares keep that size for the mouse.
    /// </summary>
    public void SetSquareSize(int aHeight)
    {
    }

    public void SetSquareSize(int aWidth, int aHeight)
    {
      this.mSquareWidth = Math.Max(1, aWidth);
      this.mSquareHeight = Math.Max(1, aHeight);
      this.SetNumberVisibleRowsCols();
    }

    /// <summary>
    /// The visible squares are the whole squares that fit on the canvas (at least one), no more
    /// than the board has. Before the canvas has a size the counts stay as they are, within the
    /// board. The view is then clamped to the board again.
    /// </summary>
    public void SetNumberVisibleRowsCols()
    {
      if (this.gc.ActualWidth > 0 && this.gc.ActualHeight > 0) {
        this.NumVisibleCols = Math.Max(1, (int)(this.gc.ActualWidth / this.mSquareWidth));
        this.NumVisibleRows = Math.Max(1, (int)(this.gc.ActualHeight / this.mSquareHeight));
      }
      this.NumVisibleCols = Math.Min(this.NumVisibleCols, this.NumCols);
      this.NumVisibleRows = Math.Min(this.NumVisibleRows, this.NumRows);
      this.UpperLeftPosition = this.UpperLeftPosition;
    }

    /// <summary>
    /// Clears gc and calls aDraw(gc, board row, board column, display row, display column, false)
    /// for every visible display cell, then enables the scroll buttons the check allows.
    /// </summary>
    public void RedrawAllSquares(Action<RectCanvas, int, int, int, int, bool> aDraw)
    {
      this.gc.Children.Clear();
      for (int dRow = 0; dRow < this.NumVisibleRows; dRow++) {
        for (int dCol = 0; dCol < this.NumVisibleCols; dCol++) {
          System.Drawing.Point board = this.DisplayToBoardCoord(dRow, dCol);
          aDraw(this.gc, board.Y, board.X, dRow, dCol, false);
        }
      }

      foreach (Button b in this.frameGrid.Children.OfType<Button>())
        b.IsEnabled = (this.mCanScroll == null) || this.mCanScroll(ScrollTypeOf(b));
    }

    /// <summary>
    /// True when the display cell is outside the visible cells or shows no square of the board.
    /// </summary>
    public bool DrawCoordIsOffScreen(int aDrawRow, int aDrawCol)
    {
      if (aDrawRow < 0 || aDrawCol < 0 || aDrawRow >= this.NumVisibleRows || aDrawCol >= this.NumVisibleCols)
        return true;
      System.Drawing.Point board = this.DisplayToBoardCoord(aDrawRow, aDrawCol);
      return board.X < 0 || board.Y < 0 || board.X >= this.NumCols || board.Y >= this.NumRows;
    }

    /// <summary>
    /// The board square (X = column, Y = row) shown in a display cell.
    /// </summary>
    public System.Drawing.Point DisplayToBoardCoord(int aDisplayRow, int aDisplayCol)
    {
      return new System.Drawing.Point(this.mUpperLeft.X + aDisplayCol, this.mUpperLeft.Y + aDisplayRow);
    }

    /// <summary>
    /// The board square (X = column, Y = row) under the mouse, or null when there is none.
    /// </summary>
    public System.Drawing.Point? GetBoardPtFromMousePosition()
    {
      System.Drawing.Point? cell = this.DisplayCellAt(Mouse.GetPosition(this.gc));
      if (cell == null)
        return null;
      return this.DisplayToBoardCoord(cell.Value.Y, cell.Value.X);
    }

    // The display cell (X = column, Y = row) at a position on gc, or null when no board square is drawn there.
    private System.Drawing.Point? DisplayCellAt(Point aPos)
    {
      if (aPos.X < 0 || aPos.Y < 0 || aPos.X >= this.gc.ActualWidth || aPos.Y >= this.gc.ActualHeight)
        return null;
      int col = (int)(aPos.X / this.mSquareWidth);
      int row = (int)(aPos.Y / this.mSquareHeight);
      if (this.DrawCoordIsOffScreen(row, col))
        return null;
      return new System.Drawing.Point(col, row);
    }

    private static ScrollType ScrollTypeOf(Button aButton)
    {
      return (ScrollType)Enum.Parse(typeof(ScrollType), (string)aButton.Tag);
    }

    private void ScrollButton_Click(object sender, RoutedEventArgs e)
    {
      this.OnScrollButton?.Invoke(this, new SelectEventArgs(ScrollTypeOf((Button)sender)));
    }

    private void Board_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      this.SetNumberVisibleRowsCols();
      this.OnSizeChanged?.Invoke(this, new SelectEventArgs(e));
    }

    private void Board_MouseWheel(object sender, MouseWheelEventArgs e)
    {
      this.OnSdMouseWheel?.Invoke(this, new SelectEventArgs(e.Delta));
      e.Handled = true;
    }

    private void Gc_MouseMove(object sender, MouseEventArgs e)
    {
      this.OnSdMouseMove?.Invoke(this, new SelectEventArgs(this.DisplayCellAt(e.GetPosition(this.gc))));
    }

    private void Gc_MouseLeave(object sender, MouseEventArgs e)
    {
      this.OnSdMouseLeave?.Invoke(this, new SelectEventArgs(this.DisplayCellAt(e.GetPosition(this.gc))));
    }

    private void Gc_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      this.OnLeftButtonUp?.Invoke(this, new SelectEventArgs(this.DisplayCellAt(e.GetPosition(this.gc))));
    }

    private void Gc_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
      this.OnRightButtonUp?.Invoke(this, new SelectEventArgs(this.DisplayCellAt(e.GetPosition(this.gc))));
    }

    private void Gc_Drop(object sender, DragEventArgs e)
    {
      this.OnDrop?.Invoke(this, e);
    }
  }
}

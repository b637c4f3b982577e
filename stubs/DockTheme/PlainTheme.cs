// Stand-in for a DockPanelSuite theme package (DockPanelSuite 3.1.1 ships no theme and the theme
// packages are not served): a plain theme whose tab strip draws the tabs with the colours of the
// DockPanelSkin given to it, activates a tab on click and closes it with its "x".
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class PlainTheme : ThemeBase
    {
        public PlainTheme() : this(new DockPanelSkin())
        {
        }

        public PlainTheme(DockPanelSkin skin)
        {
            Skin = skin;
            var factory = new Factory();
            Extender.DockPaneStripFactory = factory;
            Extender.DockPaneCaptionFactory = factory;
            Extender.AutoHideStripFactory = factory;
            Extender.DockWindowFactory = factory;
            Extender.WindowSplitterControlFactory = factory;
            Extender.DockPaneSplitterControlFactory = factory;
            Extender.AutoHideWindowFactory = factory;
            Extender.PaneIndicatorFactory = factory;
            Extender.PanelIndicatorFactory = factory;
            Extender.DockOutlineFactory = factory;
            Extender.DockIndicatorFactory = factory;
        }

        private class Factory : DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IDockPaneCaptionFactory,
            DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IDockWindowFactory,
            DockPanelExtender.IWindowSplitterControlFactory, DockPanelExtender.IDockPaneSplitterControlFactory,
            DockPanelExtender.IAutoHideWindowFactory, DockPanelExtender.IPaneIndicatorFactory,
            DockPanelExtender.IPanelIndicatorFactory, DockPanelExtender.IDockOutlineFactory,
            DockPanelExtender.IDockIndicatorFactory
        {
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new Strip(pane); }
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new AutoHideStrip(panel); }
            public DockWindow CreateDockWindow(DockPanel panel, DockState state) { return new Window(panel, state); }
            public SplitterBase CreateSplitterControl(ISplitterHost host) { return new SplitterBase(); }
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new DockPane.SplitterControlBase(pane); }
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new DockPanel.AutoHideWindowControl(panel); }
            // Drag docking: not used under Mono.
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { throw new NotSupportedException(); }
            /// <summary>
            /// These indicator, outline and dock-indicator factories throw in this stub, where
            /// DockPanelSuite themes return working ones, so dragging a pane to redock it is not
            /// available.
            /// </summary>
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { throw new NotSupportedException(); }
            public DockOutlineBase CreateDockOutline() { throw new NotSupportedException(); }
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler handler) { throw new NotSupportedException(); }
        }

        private class Window : DockWindow
        {
            public Window(DockPanel panel, DockState state) : base(panel, state) { }
        }

        private class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane) : base(pane) { }
            protected override int MeasureHeight() { return Font.Height + 4; }
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                // The caption draws only its text, without the close and auto-hide buttons that a
                // DockPanelSuite theme caption has.
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, ClientRectangle, ForeColor, TextFormatFlags.VerticalCenter);
            }
        }

        private class AutoHideStrip : AutoHideStripBase
        {
            // Mono ignores the empty region of this strip, so it stays hidden.
            public AutoHideStrip(DockPanel panel) : base(panel) { Visible = false; }
            protected override int MeasureHeight() { return 0; }
            protected override IDockContent HitTest(Point point) { return null; }
            protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }
        }

        private class Strip : DockPaneStripBase
        {
            const int CloseWidth = 14;

            public Strip(DockPane pane) : base(pane) { }

            protected override int MeasureHeight() { return Font.Height + 8; }

            /// <summary>
            /// This does nothing in this stub, so tabs never scroll and tabs past the strip's right
            /// edge stay out of view, unlike the themes' strips.
            /// </summary>
            protected override void EnsureTabVisible(IDockContent content) { }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int x = 0;
                foreach (Tab t in Tabs)
                {
                    int width = TextRenderer.MeasureText(t.Content.DockHandler.TabText, Font).Width + 12 + CloseWidth;
                    if (t == tab) return new Rectangle(x, 0, width, Height);
                    x += width;
                }
                return Rectangle.Empty;
            }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                    if (GetTabBounds(Tabs[i]).Contains(point)) return i;
                return -1;
            }

            public override GraphicsPath GetOutline(int index)
            {
                var path = new GraphicsPath();
                path.AddRectangle(RectangleToScreen(GetTabBounds(Tabs[index])));
                return path;
            }

            // A tab was added, removed or renamed.
            protected override void OnRefreshChanges()
            {
                base.OnRefreshChanges();
                Invalidate();
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                int index = HitTest(e.Location);
                if (index < 0) return;
                Rectangle bounds = GetTabBounds(Tabs[index]);
                // The rightmost CloseWidth pixels of a tab act as its close button, and a click
                // anywhere else activates the tab.
                if (e.X >= bounds.Right - CloseWidth)
                    TryCloseTab(index);
                else
                    DockPane.ActiveContent = Tabs[index].Content;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                DockPanelSkin skin = DockPane.DockPanel.Theme.Skin;
                DockPaneStripGradient colors = skin.DockPaneStripSkin.DocumentGradient;
                using (var back = new SolidBrush(colors.DockStripGradient.StartColor))
                    e.Graphics.FillRectangle(back, ClientRectangle);
                foreach (Tab tab in Tabs)
                {
                    TabGradient look = tab.Content == DockPane.ActiveContent ? colors.ActiveTabGradient : colors.InactiveTabGradient;
                    Rectangle bounds = GetTabBounds(tab);
                    using (var brush = new SolidBrush(look.StartColor))
                        e.Graphics.FillRectangle(brush, bounds);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, Font, new Rectangle(bounds.X + 6, 0, bounds.Width - CloseWidth - 6, Height), look.TextColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                    TextRenderer.DrawText(e.Graphics, "x", Font, new Rectangle(bounds.Right - CloseWidth - 2, 0, CloseWidth, Height), look.TextColor, TextFormatFlags.VerticalCenter);
                }
            }
        }
    }
}

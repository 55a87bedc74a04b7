// Stands in for the command bars of the Office shared library (Microsoft.Office.Core), as an Office host such as
// Visio hands them out through Application.CommandBars: toolbars by name, their buttons with caption, tool tip,
// face id and tag, and Execute() raising a button's Click as a user's click does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoBarPosition { msoBarTop = 1 }

    public enum MsoControlType { msoControlButton = 1 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public class CommandBars
    {
        private readonly List<CommandBar> bars = new List<CommandBar>();

        /// <summary>A new toolbar; a name already in use is refused, as in Office.</summary>
        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            string name = Name as string ?? "Custom " + (bars.Count + 1);
            if (bars.Any(b => b.Name == name)) throw new ArgumentException("A command bar named " + name + " exists already");
            var bar = new CommandBar(this, name);
            bars.Add(bar);
            return bar;
        }

        /// <summary>By name or by 1-based index; COMException when there is none.</summary>
        public CommandBar this[object Index]
        {
            get
            {
                CommandBar bar = Index is string name ? bars.FirstOrDefault(b => b.Name == name)
                    : Convert.ToInt32(Index) >= 1 && Convert.ToInt32(Index) <= bars.Count ? bars[Convert.ToInt32(Index) - 1] : null;
                return bar ?? throw new COMException("No command bar " + Index);
            }
        }

        public int Count => bars.Count;

        internal void Remove(CommandBar bar) => bars.Remove(bar);
    }

    public class CommandBar
    {
        private readonly CommandBars owner;
        internal CommandBar(CommandBars owner, string name) { this.owner = owner; Name = name; Controls = new CommandBarControls(); }
        public string Name { get; }
        public bool Visible { get; set; }
        public CommandBarControls Controls { get; }
        public void Delete() => owner.Remove(this);
    }

    public class CommandBarControls
    {
        private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

        /// <summary>A new control at the end of the bar (or before the 1-based Before); only buttons are made.</summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            if (Type != null && !(Type is System.Reflection.Missing) && Convert.ToInt32(Type) != (int)MsoControlType.msoControlButton)
                throw new COMException("The stand-in makes buttons only");
            var button = new CommandBarButton();
            int before = Before is int i && i >= 1 && i <= controls.Count ? i - 1 : controls.Count;
            controls.Insert(before, button);
            return button;
        }

        public int Count => controls.Count;

        /// <summary>By 1-based index or by caption.</summary>
        public CommandBarControl this[object Index] =>
            (Index is string caption ? controls.FirstOrDefault(c => c.Caption == caption)
                : Convert.ToInt32(Index) >= 1 && Convert.ToInt32(Index) <= controls.Count ? controls[Convert.ToInt32(Index) - 1] : null)
            ?? throw new COMException("No control " + Index);
    }

    public class CommandBarControl
    {
        internal CommandBarControl() { }
        public string Caption { get; set; } = "";
        public string TooltipText { get; set; } = "";
        public string Tag { get; set; } = "";
        public virtual void Execute() { }
    }

    public class CommandBarButton : CommandBarControl
    {
        internal CommandBarButton() { }
        public int FaceId { get; set; }
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>Runs the button as a click does: its Click handlers, in turn.</summary>
        public override void Execute()
        {
            bool cancelDefault = false;
            Click?.Invoke(this, ref cancelDefault);
        }
    }
}

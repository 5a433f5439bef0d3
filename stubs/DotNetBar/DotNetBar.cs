// Stand-in for DevComponents.DotNetBar, a commercial menu and toolbar library that no package registry serves.
// Only what the profiler calls is here: the bars are read from a plain-text layout (DotNetBarStreamer) and shown
// as a Windows Forms MenuStrip and ToolStrip in the form's top dock site. An item that stands in a menu and in a
// toolbar is one item: Enabled and Checked show on both, and a click on either raises ItemClick with the item.
//
// Layout: one line a bar or an item. "bar NAME menu" or "bar NAME toolbar" starts a bar; "NAME TEXT" is an item,
// with one '>' in front for each level below a top item; "-" is a separator. In a toolbar, the name of an item
// already in a menu puts that item on the toolbar.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public class DotNetBarManager : Component
	{
		private DotNetBarStreamer barStream;
		private DockSite topDockSite;
		private BarCollection bars = new BarCollection();
		private bool attached;

		public event EventHandler ItemClick;

		public DotNetBarManager(IContainer container)
		{
			container.Add(this);
		}

		public bool AlwaysShowFullMenus { get; set; }
		public ImageList Images { get; set; }
		public ImageList ImagesLarge { get; set; }
		public ImageList ImagesMedium { get; set; }
		public Form ParentForm { get; set; }
		public DockSite BottomDockSite { get; set; }
		public DockSite LeftDockSite { get; set; }
		public DockSite RightDockSite { get; set; }

		public DockSite TopDockSite
		{
			get { return topDockSite; }
			set { topDockSite = value; Attach(); }
		}

		public DotNetBarStreamer BarStream
		{
			get { return barStream; }
			set
			{
				barStream = value;
				bars = new BarCollection();
				if (value != null)
					value.Load(this, bars);
				Attach();
			}
		}

		public BarCollection Bars
		{
			get { return bars; }
		}

		/// <summary>
		/// Whether the bars are drawn with the system's visual styles.
		/// </summary>
		public bool IsThemeActive
		{
			get { return Application.RenderWithVisualStyles; }
		}

		internal void OnItemClick(BaseItem item)
		{
			if (ItemClick != null)
				ItemClick(item, EventArgs.Empty);
		}

		private void Attach()
		{
			if (attached || topDockSite == null || barStream == null)
				return;
			attached = true;

			foreach (Bar bar in bars)
			{
				topDockSite.Controls.Add(bar.Strip);
				bar.Strip.BringToFront();
				if (bar.Strip is MenuStrip && ParentForm != null)
					ParentForm.MainMenuStrip = (MenuStrip)bar.Strip;
			}
		}
	}

	public class BarCollection : IEnumerable
	{
		private ArrayList bars = new ArrayList();

		internal void Add(Bar bar)
		{
			bars.Add(bar);
		}

		public Bar this[string name]
		{
			get
			{
				foreach (Bar bar in bars)
					if (bar.Name == name)
						return bar;
				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return bars.GetEnumerator();
		}
	}

	public class Bar
	{
		private string name;
		private ToolStrip strip;
		private ItemCollection items = new ItemCollection();

		internal Bar(string name, ToolStrip strip)
		{
			this.name = name;
			this.strip = strip;
		}

		public string Name
		{
			get { return name; }
		}

		public ItemCollection Items
		{
			get { return items; }
		}

		public bool ThemeAware
		{
			get { return strip.RenderMode == ToolStripRenderMode.System; }
			set { strip.RenderMode = value ? ToolStripRenderMode.System : ToolStripRenderMode.ManagerRenderMode; }
		}

		internal ToolStrip Strip
		{
			get { return strip; }
		}
	}

	public class ItemCollection : IEnumerable
	{
		private ArrayList items = new ArrayList();

		internal void Add(BaseItem item)
		{
			items.Add(item);
		}

		internal int Count
		{
			get { return items.Count; }
		}

		public BaseItem this[string name]
		{
			get
			{
				foreach (BaseItem item in items)
					if (item.Name == name)
						return item;
				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	public class BaseItem
	{
		private string name;
		private string text;
		private bool enabled = true;
		private ItemCollection subItems = new ItemCollection();
		private DotNetBarManager manager;

		/// <summary>The menu items and toolbar buttons that show this item.</summary>
		protected ArrayList parts = new ArrayList();

		internal BaseItem(DotNetBarManager manager, string name, string text)
		{
			this.manager = manager;
			this.name = name;
			this.text = text;
		}

		public string Name
		{
			get { return name; }
		}

		public ItemCollection SubItems
		{
			get { return subItems; }
		}

		public bool Enabled
		{
			get { return enabled; }
			set
			{
				enabled = value;
				foreach (ToolStripItem part in parts)
					part.Enabled = value;
			}
		}

		internal ToolStripItem CreatePart(bool inToolbar)
		{
			ToolStripItem part;
			if (inToolbar)
				part = new ToolStripButton(text.Replace("&", ""));
			else
				part = new ToolStripMenuItem(text);
			part.Name = name;
			part.Enabled = enabled;
			part.Click += new EventHandler(Part_Click);
			parts.Add(part);
			UpdatePart(part);
			return part;
		}

		protected virtual void UpdatePart(ToolStripItem part)
		{
		}

		private void Part_Click(object sender, EventArgs e)
		{
			if (subItems.Count == 0)
				manager.OnItemClick(this);
		}
	}

	public class ButtonItem : BaseItem
	{
		private bool isChecked;

		internal ButtonItem(DotNetBarManager manager, string name, string text)
			: base(manager, name, text)
		{
		}

		public bool Checked
		{
			get { return isChecked; }
			set
			{
				isChecked = value;
				foreach (ToolStripItem part in parts)
					UpdatePart(part);
			}
		}

		protected override void UpdatePart(ToolStripItem part)
		{
			if (part is ToolStripMenuItem)
				((ToolStripMenuItem)part).Checked = isChecked;
			else
				((ToolStripButton)part).Checked = isChecked;
		}
	}

	/// <summary>
	/// The area at an edge of the form that holds bars, as high as they are.
	/// </summary>
	public class DockSite : Control
	{
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);

			int height = 0;
			foreach (Control bar in Controls)
				height += bar.Height;
			if (Controls.Count > 0 && Height != height)
				Height = height;
		}
	}

	/// <summary>
	/// The layout of the bars, read from its text (see the top of this file).
	/// </summary>
	[TypeConverter(typeof(DotNetBarStreamerConverter))]
	public class DotNetBarStreamer
	{
		private string layout;

		public DotNetBarStreamer(string layout)
		{
			this.layout = layout;
		}

		internal void Load(DotNetBarManager manager, BarCollection bars)
		{
			Bar bar = null;
			ToolStripItemCollection[] parents = new ToolStripItemCollection[16];
			ItemCollection[] itemParents = new ItemCollection[16];
			Hashtable allItems = new Hashtable();

			foreach (string rawLine in layout.Split('\n'))
			{
				string line = rawLine.Trim();
				if (line.Length == 0)
					continue;

				string[] words = line.Split(new char[] { ' ' }, 2);
				if (words[0] == "bar")
				{
					string[] barWords = words[1].Split(' ');
					bool isMenu = barWords[1] == "menu";
					ToolStrip strip = isMenu ? new MenuStrip() : new ToolStrip();
					strip.Dock = DockStyle.Top;
					bar = new Bar(barWords[0], strip);
					bars.Add(bar);
					parents[0] = strip.Items;
					itemParents[0] = bar.Items;
					continue;
				}

				int depth = line.Length - line.TrimStart('>').Length;
				line = line.Substring(depth);
				if (line == "-")
				{
					parents[depth].Add(new ToolStripSeparator());
					continue;
				}

				words = line.Split(new char[] { ' ' }, 2);
				BaseItem item = (BaseItem)allItems[words[0]];
				if (item == null)
				{
					item = new ButtonItem(manager, words[0], words.Length > 1 ? words[1] : words[0]);
					allItems[words[0]] = item;
				}
				itemParents[depth].Add(item);

				ToolStripItem part = item.CreatePart(!(bar.Strip is MenuStrip));
				parents[depth].Add(part);
				if (part is ToolStripMenuItem)
				{
					parents[depth + 1] = ((ToolStripMenuItem)part).DropDownItems;
					itemParents[depth + 1] = item.SubItems;
				}
			}
		}
	}

	public class DotNetBarStreamerConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
				return new DotNetBarStreamer((string)value);
			return base.ConvertFrom(context, culture, value);
		}
	}
}

using System;
using System.ComponentModel;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.Core.Themes;

namespace IXTADOR.AM.Core.Documentation
{
	/// <summary>
	/// Represents an element in the Documentation extention
	/// </summary>
	public abstract class DocumentationElement : PropertiesPlatformObject
	{
		#region ctors
		/// <summary>
		/// Every constructor ends in the four-argument one. A null id gets a new GUID and
		/// ExportName defaults to true.
		/// </summary>
		public DocumentationElement() : this(null, String.Empty, null) { }

		public DocumentationElement(string name) : this(null, name, null) { }

		public DocumentationElement(DocumentationContainer parent, string name) : this(parent, name, null) { }

		public DocumentationElement(DocumentationContainer parent, string name, string id)
			: this(parent, name, id, true) { }

		public DocumentationElement(DocumentationContainer parent, string name, string id, bool exportName)
		{
			this.name = name;
			this.parent = parent;
			this.id = id == null ? Guid.NewGuid().ToString() : id;
			this.exportName = exportName;
		}

		/// <summary>
		/// A copy keeps the name, parent and ExportName of its source but always gets a fresh Id,
		/// so copies never share an Id with the source.
		/// </summary>
		protected DocumentationElement(DocumentationElement source)
		{
			this.name = source.Name;
			this.parent = source.parent;
			this.id = Guid.NewGuid().ToString();
			this.exportName = source.exportName;
		}
		#endregion ctors

		private DocumentationContainer parent;
		private string name;
		private string id;
		private bool exportName;

		public abstract DocumentationElement Clone();

		#region Properties
		[Browsable(false)]
		public virtual DocumentationContainer Parent
		{
			get { return parent; }
			set
			{
				// Only a real change raises OnModified, so setting the same parent again sends no
				// notification.
				if (parent == value)
					return;

				parent = value;
				OnModified();
			}
		}

		public virtual string Name
		{
			get { return name; }
			set
			{
				// Name is compared with Equals on the stored value, so a null stored name throws
				// here. The default constructor stores String.Empty.
				if (!name.Equals(value))
				{
					name = value;
					OnModified();
				}
			}
		}

		[Browsable(false)]
		public virtual string Id
		{
			get { return id; }
			set
			{
				// The same rule as Name: a null stored Id throws, but the constructors always give
				// one.
				if (!id.Equals(value))
				{
					id = value;
					OnModified();
				}
			}
		}

		public virtual bool ExportName
		{
			get { return exportName; }
			set
			{
				if (exportName != value)
				{
					exportName = value;
					OnModified();
				}
			}
		}

		#endregion Properties

		/// <summary>
		/// Walks Parent links up to the top. The result is null when the top element is not a
		/// DocumentationRoot, for example in a detached subtree.
		/// </summary>
		[Browsable(false)]
		public virtual DocumentationRoot Root
		{
			get
			{
				DocumentationElement root = this;
				while (root.Parent != null)
					root = root.Parent;
				return root as DocumentationRoot;
			}
		}


		public override string ToString()
		{
			return name;
		}

		public virtual void OnModified()
		{
			// A detached element still tells its direct parent, so a container without a root
			// hears of edits to its children.
			DocumentationContainer root = Root ?? Parent;
			if (root!=null)
				root.OnElementModified(this);
		}

		#region Set persistent property method
		/// <summary>
		/// Sets the value of a persistent property in a specified Documentation Element.
		/// if the value of the persistent property changes than the root element is modified.
		/// </summary>
		/// <param name="propertyName">property name</param>
		/// <param name="value">the new value</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		public override void SetPersistentProperty(string propertyName, bool value)
		{
			// The default is !value, so a property that is missing always counts as changed and
			// raises a notification.
			bool oldValue =  GetPersistentProperty(propertyName, !value);
			base.SetPersistentProperty(propertyName, value);
			if (oldValue != value) {
				DocumentationRoot root = this.Root;
				if (root!=null)
					root.OnElementModified(this);
			}
		}

		/// <summary>
		/// Sets the value of a persistent property in a specified Documentation Element.
		/// if the value of the persistent property changes than the root element is modified.
		/// </summary>
		/// <param name="propertyName">property name</param>
		/// <param name="value">the new value</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		public override void SetPersistentProperty(string propertyName, byte[] value)
		{
			// Arrays are compared by reference, so an equal but different array still counts as a
			// change.
			byte[] oldValue = GetPersistentProperty(propertyName, PersistentPropertiesHolder.EmptyBytes);
			base.SetPersistentProperty(propertyName, value);
			if (oldValue != value) {
				DocumentationRoot root = this.Root;
				if (root != null)
					root.OnElementModified(this);
			}
		}

		/// <summary>
		/// Sets the value of a persistent property in a specified Documentation Element.
		/// if the value of the persistent property changes than the root element is modified.
		/// </summary>
		/// <param name="propertyName">property name</param>
		/// <param name="value">the new value</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		public override void SetPersistentProperty(string propertyName, double value)
		{
			// The NaN default makes a missing property count as changed, since NaN != value is
			// true even when value is NaN.
			double oldValue = GetPersistentProperty(propertyName, double.NaN);
			base.SetPersistentProperty(propertyName, value);
			if (oldValue != value) {
				DocumentationRoot root = this.Root;
				if (root != null)
					root.OnElementModified(this);
			}
		}

		/// <summary>
		/// Sets the value of a persistent property in a specified Documentation Element.
		/// if the value of the persistent property changes than the root element is modified.
		/// </summary>
		/// <param name="propertyName">property name</param>
		/// <param name="value">the new value</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		public override void SetPersistentProperty(string propertyName, object value)
		{
			// Compared by reference: boxed value types are new objects, so they always count as
			// changed.
			object oldValue = GetPersistentProperty(propertyName);
			base.SetPersistentProperty(propertyName, value);
			if (oldValue != value) {
				DocumentationRoot root = this.Root;
				if (root != null)
					root.OnElementModified(this);
			}
		}
		
		/// <summary>
		/// Sets the value of a persistent property in a specified Documentation Element.
		/// if the value of the persistent property changes than the root element is modified.
		/// </summary>
		/// <param name="propertyName">property name</param>
		/// <param name="value">the new value</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		public override void SetPersistentProperty(string propertyName, string value)
		{
			// String != compares by value, so setting equal text raises nothing.
			string oldValue = GetPersistentProperty(propertyName, (string)null);
			base.SetPersistentProperty(propertyName, value);
			if (oldValue != value)
			{
				DocumentationRoot root = this.Root;
				if (root != null)
					root.OnElementModified(this);
			}
		}
		#endregion Set persistent property method
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXTADOR.AM.Core.Themes;
using System.Linq;

namespace IXTADOR.AM.Core.Documentation
{
	/// <summary>
	/// represents an container node in the documentation tree hierarchy
	/// </summary>
	public abstract class DocumentationContainer : DocumentationElement
	{
		#region ctors
		protected DocumentationContainer() : this(null, String.Empty, null, null) { }

		protected DocumentationContainer(string name) : this(null, name, null, null) { }

		protected DocumentationContainer(DocumentationContainer parent, string name) : this(parent, name, null, null) { }

		protected DocumentationContainer(DocumentationContainer parent, string name, string id) : this(parent, name, id, null) { }

		protected DocumentationContainer(DocumentationContainer parent, string name, string id, List<DocumentationElement> children)
			: base(parent, name, id)
		{
			this.children = new List<DocumentationElement>();
			if (children != null)
				this.children.AddRange(children);
		}

		/// <summary>
		/// Children are deep-copied through Clone and each one is given this container as its
		/// parent. The copies get new Ids through the element copy constructor.
		/// </summary>
		protected DocumentationContainer(DocumentationContainer source)
			: base(source)
		{
			int count = source.children.Count;
			children = new List<DocumentationElement>(count);

			for (int i = 0; i < count; i++)
			{
				DocumentationElement child = source.children[i].Clone();
				child.Parent = this;
				children.Add(child);
			}
		}
		#endregion ctors

		private readonly List<DocumentationElement> children;

		[Browsable(false)]
		public DocumentationElement[] Children
		{
			get { return children.ToArray(); }
		}

		[Browsable(false)]
		public virtual bool HasChildren
		{
			get { return children.Count != 0; }
		}

		/// <summary>
		/// Adds element
		/// </summary>
		/// <param name="element">element to add</param>
		public virtual void Add(DocumentationElement element)
		{
			// Setting Parent raises OnModified before OnElementAdded, so listeners see a modify
			// event first.
			if (element.Parent != this)
				element.Parent = this;

			this.children.Add(element);
			OnElementAdded(element);
		}

		/// <summary>
		/// Inserts element
		/// </summary>
		/// <param name="index">Index for insertaion</param>
		/// <param name="element">element ot insert</param>
		public virtual void Insert(int index, DocumentationElement element)
		{
			if (element.Parent != this)
				element.Parent = this;

			// The index must be between 0 and Count, or List.Insert throws.
			this.children.Insert(index, element);
			this.OnElementAdded(element);
		}

		/// <summary>
		/// Removes element 
		/// </summary>
		/// <param name="element">Element to remove</param>
		public virtual void Remove(DocumentationElement element)
		{
			// Removing an element that is not a child raises no event. The child's Parent link is
			// not cleared.
			bool status = this.children.Remove(element);
			if (status)
				this.OnElementRemoved(element);
		}

		/// <summary>
		/// Moves element up in the given child hierarchy.
		/// </summary>
		/// <param name="element">Element to move</param>
		/// <returns>Whether a move was made</returns>
		public virtual bool MoveUp(DocumentationElement element)
		{
			int index = this.children.IndexOf(element);
			// The first element or one that is absent stays put, and false is returned.
			if (index == -1 || index == 0)
				return false;

			this.children.RemoveAt(index);
			this.children.Insert(index - 1, element);
			OnElementMovedUpDown(element);
			return true;
		}

		/// <summary>
		/// Moves element down in the given child hierarchy.
		/// </summary>
		/// <param name="element">Element to move</param>
		/// <returns>Whether a move was made</returns>
		public virtual bool MoveDown(DocumentationElement element)
		{
			int index = this.children.IndexOf(element);
			// The last element or one that is absent stays put, and false is returned.
			if (index == -1 || index == this.children.Count - 1)
				return false;

			this.children.RemoveAt(index);
			this.children.Insert(index + 1, element);
			OnElementMovedUpDown(element);
			return true;
		}

		/// <summary>
		/// Clears this container
		/// </summary>
		public virtual void Clear()
		{
			// The list is emptied before the events fire, so handlers already see the container as
			// empty.
			DocumentationElement[] elements = this.children.ToArray();
			this.children.Clear();

			for (int i = 0, count = elements.Length; i < count; i++)
				OnElementRemoved(elements[i]);
		}

		/// <summary>
		/// Determines if an element is contained in this element's direct 
		/// hierarchy.
		/// </summary>
		/// <param name="element">the checked element</param>
		/// <returns></returns>
		public virtual bool Contains(DocumentationElement element)
		{
			return children.Contains(element);
		}

		/// <summary>
		/// Gets the index of an element
		/// </summary>
		/// <param name="element">element to get index</param>
		/// <returns>index of element or -1 if element not found</returns>
		public virtual int GetIndexOf(DocumentationElement element)
		{
			return children.IndexOf(element);
		}

		/// <summary>
		/// Depth-first search that checks this container itself too; it returns the first match, or
		/// null.
		/// </summary>
		public virtual DocumentationElement GetChildById(string id)
		{
			if (this.Id == id) return this;
			
			foreach (DocumentationElement child in children)
			{
				if (child.Id == id)
					return child;

				DocumentationContainer dc = child as DocumentationContainer;
				DocumentationElement de = (dc != null) ? dc.GetChildById(id) : null;
				if (de != null)
					return de;
			}

			return null;
		}


		/// <summary>
		/// Events go up to the root, and the root's own version sends nothing on; this guard stops
		/// it calling itself endlessly.
		/// </summary>
		public virtual void OnElementAdded(DocumentationElement element)
		{
			DocumentationRoot root = this.Root;
			if (root != null && root != this)
				root.OnElementAdded(element);
		}

		public virtual void OnElementRemoved(DocumentationElement element)
		{
			DocumentationRoot root = this.Root;
			if (root != null && root != this)
				root.OnElementRemoved(element);
		}

		public virtual void OnElementModified(DocumentationElement element)
		{
			DocumentationRoot root = this.Root;
			if (root != null && root != this)
				root.OnElementModified(element);
		}


		public virtual void OnElementMovedUpDown(DocumentationElement element)
		{
			DocumentationRoot root = this.Root;
			if (root != null && root != this)
				root.OnElementMovedUpDown(element);
		}
	}
}

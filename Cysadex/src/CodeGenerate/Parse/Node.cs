/*
 * Models the parsed template as a tree: each element node records its text and the Mark where it
 * starts, and a constructor given a parent appends the node to that parent's children. Each leaf
 * type's Accept calls the visitor's Visit overload for its own type, so a visitor chooses its
 * handling per element kind. Template.Accept instead forwards to its children without visiting
 * itself.
 */
using System.Collections.Generic;
using System.Collections;

namespace Cysadex.CodeGenerate.Parse
{
    public abstract class Node
    {
        public abstract void Accept(Visitor visitor);
        private bool _isDummy;
        private string _text;
        private Mark _start;
        /// <summary>
        /// Every node gets its own empty child list, leaves included, so Nodes is never null.
        /// </summary>
        IList<Node> _nodes = new List<Node>();
        private Node _parent;
        /// <summary>
        /// Only this parameterless constructor marks a node as a dummy; the others leave IsDummy
        /// false.
        /// </summary>
        public Node()
        {
            IsDummy = true;
        }

        public Node(Mark start)
        {
            _start = start;
        }

        public Node(Mark start, Node parent)
        {
            _start = start;
            _parent = parent;
            Add2Parent(parent);
        }
        /// <summary>
        /// A null parent leaves the node detached: it is neither added to a list nor given a
        /// Parent.
        /// </summary>
        public Node(string text, Mark start, Node parent)
        {
            _text = text;
            _start = start;
            Add2Parent(parent);
        }
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Gets or sets the Start.
        /// </summary>
        /// <value>The Start.</value>
        public Mark Start
        {
            get { return _start; }
            set { _start = value; }
        }
        public Node Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        public bool IsDummy
        {
            get { return _isDummy; }
            set { _isDummy = value; }
        }
        public IList<Node> Nodes
        {
            get { return _nodes; }
        }

        /// <summary>
        /// Setting Parent and adding to the parent's list together keeps both directions of the
        /// link in step. A node added twice to one parent appears twice in its list.
        /// </summary>
        public void Add2Parent(Node parent)
        {
            if (parent != null)
            {
                this.Parent = parent;
                parent.Nodes.Add(this);
            }
        }

    }
    public class TemplateDirective : Node
    {
        public TemplateDirective(string text, Mark start, Node parent)
            : base(text, start, parent)
        {

        }
        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class Comment : Node
    {
        public Comment(string text, Mark start, Node parent)
            : base(text, start, parent)
        {

        }

        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class Declaration : Node
    {
        public Declaration(string text, Mark start, Node parent)
            : base(text, start, parent)
        {

        }
        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class Scriptlet : Node
    {
        public Scriptlet(string text, Mark start, Node parent)
            : base(text, start, parent)
        {

        }
        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class Script : Node
    {
        public Script(string text, Mark start, Node parent)
            : base(text, start, parent)
        {

        }
        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class Expression : Node
    {
        public Expression(string text, Mark start, Node parent)
            : base(text, start, parent)
        {

        }
        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class TemplateText : Node
    {
        public TemplateText(string text, Mark start, Node parent)
            : base(text, start, parent)
        { }
        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class Template : Node
    {
        public Template(Mark start)
            : base(start)
        {

        }
        /// <summary>
        /// Walks its direct children and never calls visitor.Visit on itself, so Visit(Template) is
        /// not reached through Accept.
        /// </summary>
        public override void Accept(Visitor visitor)
        {
            foreach (Node node in Nodes)
            {
                node.Accept(visitor);
            }
        }
    }
}

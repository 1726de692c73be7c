using System;
using System.Windows.Forms;
using System.Drawing;


namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for RolloverLinkLabel.
	/// </summary>
	internal class RolloverLinkLabel : System.Windows.Forms.LinkLabel
	{

		#region member variables

		/// <summary>
		/// ParentControl and AssociatedDynamicControl must both be set before the label gets mouse,
		/// click or focus events, because the handlers use them without null checks.
		/// </summary>
		private VelraZo.DMPresentation.QueryConditionControl _parentControl;
		private Control _associatedDynamicControl = null;
		#endregion // member variables

		#region Constructor

		public RolloverLinkLabel()
			:base()
		{
			LinkBehavior = LinkBehavior.HoverUnderline;
		}

		#endregion // Constructor


		#region public properties

		public QueryConditionControl ParentControl
		{
			set { this._parentControl = value; }
		}

		public Control AssociatedDynamicControl
		{
			set { this._associatedDynamicControl = value; }
		}


		#endregion // public properties

		#region overriden event handlers

		protected override void OnMouseEnter(EventArgs e)
		{
			//  call the base class method first to ensure the proper event sequence
			base.OnMouseEnter (e);

            LinkColor = Color.Blue;            
		}

		protected override void OnMouseLeave(EventArgs e)
		{			
			//  call the base class method first to ensure the proper event sequence
			base.OnMouseLeave (e);

            // Leaving restores the parent's static text color rather than a fixed color, so the
            // label matches the condition's current look.
            LinkColor = _parentControl.StaticControlTextColor();            
		}

		/// <summary>
		/// A click on a highlighted condition toggles it back to static. Any other click
		/// deactivates the current condition, makes this condition dynamic, then moves focus to the
		/// associated control.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			//  call the base class method first to ensure the proper event sequence
			base.OnClick(e);

			// if I am currently highlighted, then clicking turns me back to 
			// a static state
			if (_parentControl.CurrentState == QueryConditionControl.ConditionState.StaticHighlighted)
			{
				_parentControl.CurrentState = QueryConditionControl.ConditionState.Static;
			}
			else
			{
				// otherwise, I should deactivate the current condition, switch my parent
				// QueryCondition to dynamic and focus the associated control
				_parentControl.QueryDesignPanel.DeactivateCurrentCondition();
				_parentControl.CurrentState = QueryConditionControl.ConditionState.Dynamic;
				_associatedDynamicControl.Focus();
				_associatedDynamicControl.Select();
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			//  call the base class method first to ensure the proper event sequence
			base.OnEnter(e);

			// switch the parent query condition to dynamic and
			// set the focus on the associated control
			if (_parentControl.CurrentState != QueryConditionControl.ConditionState.Dynamic )
			{
				// Keyboard entry goes through the parent's button click, so it switches to dynamic
				// the same way a mouse click does.
				_parentControl.buttonAdv1.PerformClick();
				_associatedDynamicControl.Focus();
			} 

		}

		#endregion // overriden event handlers

	}
}

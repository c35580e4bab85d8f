/*
 * Base for binary operators. Compose takes the elements on each side of the operator out of the
 * compile list and keeps them as operands. Link passes variable binding down to both operands, and
 * Evaluate evaluates both before the subclass's Apply computes value or range.
 */
namespace QuestPlayer.Expressions
{
	public abstract class Operation : ExpressionElement {
		protected ExpressionElement leftOperand;
		protected ExpressionElement rightOperand;

		public abstract void Apply();

		/// <summary>
		/// In the list 2,*,3,+,4 the '*' takes 2 and 3 and stands alone in their place, leaving
		/// *,+,4 for the next pass; both taken operands are fully unlinked. An operation that
		/// already has a left operand is left alone.
		/// </summary>
		public override void Compose()
		{
			if (this.prevElement == null || this.leftOperand != null)
			{
				return;
			}
			this.leftOperand = this.prevElement;
			this.prevElement = this.leftOperand.prevElement;
			if (this.prevElement != null)
			{
				this.prevElement.nextElement = this;
			}
			this.leftOperand.prevElement = null;
			this.leftOperand.nextElement = null;
			this.rightOperand = this.nextElement;
			this.nextElement = this.rightOperand.nextElement;
			if (this.nextElement != null)
			{
				this.nextElement.prevElement = this;
			}
			this.rightOperand.prevElement = null;
			this.rightOperand.nextElement = null;
		}

		public override void Link(Variables vars)
		{
			if (leftOperand == null)
			{
				return;
			}
			leftOperand.Link(vars);
			rightOperand.Link(vars);
		}

		public override void Evaluate()
        {
            if (this.leftOperand == null)
            {
                return;
            }
            // Clears the last result so Apply starts fresh; this node's own negative flag is
            // applied only after Apply.
            range = null;
            value = 0;
            leftOperand.Evaluate();
            rightOperand.Evaluate();
            Apply();
            if (this.negative)
            {
                if (this.range != null)
                {
                    this.range.MakeNegative();
                }
                else
                {
                    this.value *= -1;
                }
            }
        }
    }
}

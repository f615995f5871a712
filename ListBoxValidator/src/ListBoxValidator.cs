using System.Web;
using System.Web.UI.WebControls;

namespace StockTaker
{
    /// <summary>
    /// Fails validation while the target list box has no items, so the page stays invalid and
    /// blocks submission until at least one entry is added.
    /// </summary>
    public class ListBoxValidator : BaseValidator
    {
        public ListBoxValidator()
        {
        }

        //When you create a new class, you need to override the .EvaluateIsValid() method, and provide the required validation logic. If your validation logic is valid, return True otherwise return False.
        protected override bool EvaluateIsValid()
        {
            // checks if the list box has at least one item in it
            if (((ListBox)FindControl(this.ControlToValidate)).Items.Count > 0) // controltovalidate returns the ID of the control we are validating
            {
                return true;
            }
            // An empty list reaches here and reports invalid.
            return false;
        }
    }
}

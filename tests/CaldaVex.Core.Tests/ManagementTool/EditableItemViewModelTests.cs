using System.ComponentModel;
using CaldaVex.Core.ManagementTool.ViewModels.General;
using Xunit;

namespace CaldaVex.Core.Tests.ManagementTool
{
    public class EditableItemViewModelTests
    {
        [Fact]
        public void EditAfterAnUnpairedEndEditIsStillReported()
        {
            var rule = new AddInRewriteRule("^a$", "b");
            IEditableObject editable = rule;
            var edits = 0;
            rule.ItemEdited += (sender, args) => edits++;

            editable.BeginEdit();
            editable.EndEdit();
            editable.BeginEdit();
            rule.UrlTemplate = "c";
            editable.EndEdit();

            Assert.Equal(2, edits);
        }
    }
}

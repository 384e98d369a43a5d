<%@ Control Language="C#" Inherits="CourseRegistration.Forms.Partials.ParagraphTextView" %>
<div class="<%= FormattedCssClasses %>">
    <div class="<%= CourseRegistration.Helpers.FormObjectHelper.LabelCssClass(ViewModel.Properties.LabelFormatting) %>"><%= ViewModel.Properties.LabelText %><%= RequiredIndicatorMarkup() %></div>
    <div class="field"><asp:PlaceHolder ID="phField" runat="server" /></div>
    <asp:PlaceHolder ID="phScripts" runat="server">
        <script type="text/javascript">
            (function () {
                var textArea = document.getElementById('<asp:Literal ID="ltrTextAreaId" runat="server" />');
                if (textArea) {
                    textArea.style.width = '<asp:Literal ID="ltrTextAreaWidth" runat="server" />px';
                    textArea.style.height = '<asp:Literal ID="ltrTextAreaHeight" runat="server" />px';
                }
            })();
        </script>
    </asp:PlaceHolder>
</div>

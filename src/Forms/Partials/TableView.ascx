<%@ Control Language="C#" Inherits="CourseRegistration.Forms.Partials.TableView" %>
<div class="<%= FormattedCssClasses %>">
    <div class="<%= CourseRegistration.Helpers.FormObjectHelper.LabelCssClass(ViewModel.Properties.LabelFormatting) %>"><%= ViewModel.Properties.LabelText %><%= RequiredIndicatorMarkup() %></div>
    <table class="field">
        <thead><asp:Literal ID="ltrTableHead" runat="server" /></thead>
        <tbody><asp:PlaceHolder ID="phFields" runat="server" /></tbody>
    </table>
</div>

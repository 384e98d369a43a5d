<%@ Control Language="C#" Inherits="CourseRegistration.Forms.Partials.CheckboxesView" %>
<div class="<%= FormattedCssClasses %>">
    <div class="<%= CourseRegistration.Helpers.FormObjectHelper.LabelCssClass(ViewModel.Properties.LabelFormatting) %>"><%= ViewModel.Properties.LabelText %><%= RequiredIndicatorMarkup() %></div>
    <div class="field"><asp:PlaceHolder ID="phField" runat="server" /></div>
</div>

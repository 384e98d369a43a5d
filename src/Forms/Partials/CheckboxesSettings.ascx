<%@ Control Language="C#" Inherits="CourseRegistration.Forms.Partials.CheckboxesSettings" %>
<div class="object-settings">
    <p><label for="field-label-text">Label</label> <input id="field-label-text" type="text" value="<%= HttpUtility.HtmlAttributeEncode(ViewModel.Properties.LabelText) %>" /></p>
    <p><%= LabelFormattingControls() %></p>
    <p><label for="layout-columns">Layout</label> <select id="layout-columns"><%= LayoutControlMarkup() %></select></p>
    <div id="choices"><%= ChoiceControlsMarkup() %></div>
    <p><%= RequiredControlMarkup() %> <%= ShowOnVoucherControlMarkup() %></p>
</div>

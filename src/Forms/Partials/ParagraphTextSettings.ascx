<%@ Control Language="C#" Inherits="CourseRegistration.Forms.Partials.ParagraphTextSettings" %>
<div class="object-settings">
    <p><label for="field-label-text">Label</label> <input id="field-label-text" type="text" value="<%= HttpUtility.HtmlAttributeEncode(ViewModel.Properties.LabelText) %>" /></p>
    <p><%= LabelFormattingControls() %></p>
    <p><label for="field-width">Width (pixels)</label> <input id="field-width" type="text" value="<%= ViewModel.Properties.Width %>" /></p>
    <p><label for="field-height">Height (pixels)</label> <input id="field-height" type="text" value="<%= ViewModel.Properties.Height %>" /></p>
    <p><%= RequiredControlMarkup() %> <%= ShowOnVoucherControlMarkup() %></p>
</div>

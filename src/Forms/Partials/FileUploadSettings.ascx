<%@ Control Language="C#" Inherits="CourseRegistration.Forms.Partials.FileUploadSettings" %>
<div class="object-settings">
    <p><label for="field-label-text">Label</label> <input id="field-label-text" type="text" value="<%= HttpUtility.HtmlAttributeEncode(ViewModel.Properties.LabelText) %>" /></p>
    <p><%= LabelFormattingControlsMarkup() %></p>
    <p><label for="field-width">Width (pixels)</label> <input id="field-width" type="text" value="<%= ViewModel.Properties.Width %>" /></p>
    <p><%= RequiredControlMarkup() %></p>
</div>

<%@ Control Language="C#" Inherits="CourseRegistration.Forms.Partials.PredefinedTextSettings" %>
<div class="object-settings">
    <p><label for="predefined-body-text">Text</label><br /><textarea id="predefined-body-text" rows="8" cols="60"><%= HttpUtility.HtmlEncode(ViewModel.Properties.BodyText) %></textarea></p>
    <p><%= ShowOnVoucherControlMarkup() %></p>
</div>

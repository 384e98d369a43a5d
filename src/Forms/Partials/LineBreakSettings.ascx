<%@ Control Language="C#" Inherits="CourseRegistration.Forms.Partials.LineBreakSettings" %>
<div class="object-settings">
    <p><%= ShowOnVoucherControlMarkup() %></p>
</div>

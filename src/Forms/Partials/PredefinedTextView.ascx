<%@ Control Language="C#" Inherits="CourseRegistration.Forms.Partials.PredefinedTextView" %>
<div class="<%= FormattedCssClasses %>"><%= ViewModel.Properties.BodyText %></div>

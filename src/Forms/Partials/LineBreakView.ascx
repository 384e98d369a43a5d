<%@ Control Language="C#" Inherits="CourseRegistration.Forms.Partials.LineBreakView" %>
<div class="<%= FormattedCssClasses %>"><hr class="<%= CssClass() %>-rule" /></div>

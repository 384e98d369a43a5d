<%@ Control Language="C#" Inherits="CourseRegistration.Forms.Partials.TableSettings" %>
<div class="object-settings">
    <p><label for="field-label-text">Label</label> <input id="field-label-text" type="text" value="<%= HttpUtility.HtmlAttributeEncode(ViewModel.Properties.LabelText) %>" /></p>
    <p><%= LabelFormattingControls() %></p>
    <p><label for="table-rows">Rows</label> <input id="table-rows" type="text" value="<%= ViewModel.Properties.Rows %>" /></p>
    <div id="columns"><%= ColumnControls() %></div>
    <p><%= RequiredControlMarkup() %> <%= ShowOnVoucherControlMarkup() %></p>
</div>

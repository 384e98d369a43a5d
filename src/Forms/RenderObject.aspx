<%@ Page Language="C#" Inherits="CourseRegistration.Forms.RenderObject" EnableViewState="false" EnableSessionState="false" %>

<%@ Page Language="C#" Inherits="CourseRegistration.Forms.RenderSettings" EnableViewState="false" EnableSessionState="false" %>

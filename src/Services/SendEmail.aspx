<%@ Page Language="C#" Inherits="CourseRegistration.Services.SendEmail" %>

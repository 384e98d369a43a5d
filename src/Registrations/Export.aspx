<%@ Page Language="C#" Inherits="CourseRegistration.Registrations.Export" %>

namespace CourseRegistration.Helpers
{
  using System.Xml.Serialization;
  using System.Web.Services.Protocols;

  [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
  public delegate void AuthenticateCompletedEventHandler(object sender, AuthenticateCompletedEventArgs e);
}

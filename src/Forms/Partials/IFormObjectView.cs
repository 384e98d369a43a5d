/*
 * Contract for a view that binds one form object and returns its submitted values.
 */
using System.Collections.Generic;
using CourseRegistration.Models;

namespace CourseRegistration.Forms.Partials
{
  internal interface IFormObjectView
  {
    void SetFormObject(IFormObject formObject);
    List<SubmittedValue> ParseSubmittedValues();
  }
}

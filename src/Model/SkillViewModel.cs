/*
 * One skill name, required by validation.
 */
using System.ComponentModel.DataAnnotations;

namespace BlazorCRM.Model
{
    public class SkillViewModel
    {
        [Required]
        public string SkillName { get; set; }
    }
}

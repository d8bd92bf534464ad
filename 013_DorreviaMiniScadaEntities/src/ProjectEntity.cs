/*
 * Holds a project's options and creates an empty ProjectOptionsEntity on first read, so callers
 * never get null. Setting null makes the next read create a fresh one.
 */
namespace Dorrevia.MiniScada.Entities
{
    public class ProjectEntity
    {
        private ProjectOptionsEntity _projectOptions;
        public ProjectOptionsEntity ProjectOptions
        {
            get
            {
                if (_projectOptions == null)
                {
                    _projectOptions = new ProjectOptionsEntity();
                }
                return _projectOptions;
            }
            set
            {
                _projectOptions = value;
            }
        }
    }
}

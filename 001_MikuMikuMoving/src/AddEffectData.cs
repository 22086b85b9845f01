/*
 * Small value type bundling an effect file name, a model file name and an integer id, all filled
 * in by one constructor call.
 */
namespace MikuMikuMoving
{
    struct AddEffectData
    {
        public string effectfilename;
        public string modelfilename;
        public int id;

        public AddEffectData(string _effectfilename, string _modelfilename, int _id)
        {
            effectfilename = _effectfilename;
            modelfilename = _modelfilename;
            id = _id;
        }
    }
}

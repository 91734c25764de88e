/*
 * Creates a MonoBehaviour view, then binds a model plus an integer position.
 */
using UnityEngine;

namespace BRAROTIA.Labs.UI.ListView
{
public interface IStaticBinder<T, U> where T : MonoBehaviour 
{
	T CreateView();
	void Bind(T view, U model, int position);
}

}

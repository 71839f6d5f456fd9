/*
 * The data of a pug actor; it adds nothing to ActorEntity.
 */
using System;

[Serializable]
public class PugEntity : ActorEntity
{
}

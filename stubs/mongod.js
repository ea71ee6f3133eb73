// Stand-in for a MongoDB server, for the program and its tests where no real one can be had. It keeps
// its data in memory and answers on 127.0.0.1:27017 only the wire-protocol messages that
// MongoDB.Driver sends for this project: the handshake, hello, insert, find and endSessions.
// BSON comes from the npm package bson, and filters are matched under MongoDB's rules by mingo.
const net = require('net');
const { serialize, deserialize, Long } = require('bson');
const { Query } = require('mingo');

const databases = {};
let connections = 0;
let requests = 0;

function collection(database, name) {
  const collections = (databases[database] ??= {});
  return (collections[name] ??= []);
}

function run(command, sections, connectionId) {
  const name = Object.keys(command)[0];
  switch (name) {
    case 'hello':
    case 'isMaster':
    case 'ismaster':
      return {
        ismaster: true, isWritablePrimary: true, helloOk: true, minWireVersion: 0, maxWireVersion: 21,
        maxBsonObjectSize: 16777216, maxMessageSizeBytes: 48000000, maxWriteBatchSize: 100000,
        localTime: new Date(), logicalSessionTimeoutMinutes: 30, connectionId, ok: 1,
      };
    case 'insert':
      collection(command.$db, command.insert).push(...sections.documents);
      return { n: sections.documents.length, ok: 1 };
    case 'find': {
      let cursor = new Query(command.filter ?? {}).find(collection(command.$db, command.find));
      if (command.limit) cursor = cursor.limit(command.limit);
      return { cursor: { id: Long.ZERO, ns: `${command.$db}.${command.find}`, firstBatch: cursor.all() }, ok: 1 };
    }
    case 'endSessions':
      return { ok: 1 };
    default:
      return { ok: 0, errmsg: `no such command: ${name}`, code: 59 };
  }
}

function documentAt(message, offset) {
  return deserialize(message.subarray(offset, offset + message.readInt32LE(offset)));
}

function answer(message, connectionId) {
  const opCode = message.readInt32LE(12);
  let body;
  if (opCode === 2004) {
    // OP_QUERY: flags, the collection's cstring, skip and number to return, then the query.
    const query = documentAt(message, message.indexOf(0, 20) + 9);
    body = Buffer.alloc(20);
    body.writeInt32LE(1, 16);
    body = Buffer.concat([body, serialize(run(query, {}, connectionId))]);
  } else {
    // OP_MSG: flag bits, then sections: kind 0 is the command, kind 1 a named run of documents.
    let command;
    const sections = {};
    for (let offset = 20, end; offset < message.length; offset = end) {
      end = offset + 1 + message.readInt32LE(offset + 1);
      if (message[offset] === 0) {
        command = documentAt(message, offset + 1);
      } else {
        const nul = message.indexOf(0, offset + 5);
        const documents = (sections[message.toString('utf8', offset + 5, nul)] = []);
        for (let at = nul + 1; at < end; at += message.readInt32LE(at)) documents.push(documentAt(message, at));
      }
    }
    body = Buffer.concat([Buffer.alloc(5), serialize(run(command, sections, connectionId))]);
  }
  const header = Buffer.alloc(16);
  header.writeInt32LE(16 + body.length, 0);
  header.writeInt32LE(++requests, 4);
  header.writeInt32LE(message.readInt32LE(4), 8);
  header.writeInt32LE(opCode === 2004 ? 1 : 2013, 12);
  return Buffer.concat([header, body]);
}

net.createServer((socket) => {
  const connectionId = ++connections;
  let pending = Buffer.alloc(0);
  socket.on('data', (chunk) => {
    pending = Buffer.concat([pending, chunk]);
    while (pending.length >= 4 && pending.length >= pending.readInt32LE(0)) {
      const length = pending.readInt32LE(0);
      socket.write(answer(pending.subarray(0, length), connectionId));
      pending = pending.subarray(length);
    }
  });
  socket.on('error', () => {});
}).listen(27017, '127.0.0.1');

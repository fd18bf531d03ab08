#!/usr/bin/env python3
# Stand-in for Microsoft SQL Server, for the login test of the SQL Server logins dialog: answers
# the TDS pre-login (no encryption) and the login, accepting a SQL Server login whose user name
# and password are one of the accounts given, and refusing any other login as SQL Server does
# (error 18456). It runs no queries.
#   python3 stubs/sqlserver/sqlserver.py --port 1433 --login sa:Secret1!
import argparse
import socketserver
import struct


def packet(payload, kind=0x04):
    return struct.pack('>BBHHBB', kind, 0x01, len(payload) + 8, 0, 1, 0) + payload


def b_varchar(text):
    return bytes([len(text)]) + text.encode('utf-16-le')


def us_varchar(text):
    return struct.pack('<H', len(text)) + text.encode('utf-16-le')


def token(kind, body):
    return bytes([kind]) + struct.pack('<H', len(body)) + body


def done(status):
    return b'\xfd' + struct.pack('<HHQ', status, 0, 0)


def prelogin_answer():
    # VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, then the terminator.
    data = [b'\x0f\x00\x07\xd0\x00\x00', b'\x02', b'\x00', b'', b'\x00']
    offset = 5 * 5 + 1
    header = b''
    for option, value in enumerate(data):
        header += struct.pack('>BHH', option, offset, len(value))
        offset += len(value)
    return packet(header + b'\xff' + b''.join(data))


def read_string(login, position):
    offset, length = struct.unpack_from('<HH', login, position)
    return login[offset:offset + 2 * length]


def unscramble(password):
    # TDS sends each password byte with its nibbles swapped and XOR 0xA5.
    return bytes(((b ^ 0xA5) >> 4 | ((b ^ 0xA5) & 0x0F) << 4) for b in password).decode('utf-16-le')


class Session(socketserver.BaseRequestHandler):
    def receive(self):
        header = self.request.recv(8, 0x100)
        if len(header) < 8:
            return None, b''
        kind, _, length = struct.unpack('>BBH', header[:4])
        body = b''
        while len(body) < length - 8:
            body += self.request.recv(length - 8 - len(body))
        return kind, body

    def handle(self):
        while True:
            kind, body = self.receive()
            if kind is None:
                return
            if kind == 0x12:
                self.request.sendall(prelogin_answer())
            elif kind == 0x10:
                user = read_string(body, 40).decode('utf-16-le')
                password = unscramble(read_string(body, 44))
                if (user, password) in self.server.accounts:
                    answer = token(0xE3, b'\x01' + b_varchar('master') + b_varchar('master'))
                    answer += token(0xE3, b'\x04' + b_varchar('4096') + b_varchar('4096'))
                    answer += token(0xAD, b'\x01' + bytes([0x74, 0, 0, 4]) + b_varchar('Microsoft SQL Server') + bytes([12, 0, 0, 0]))
                    self.request.sendall(packet(answer + done(0)))
                else:
                    message = "Login failed for user '%s'." % user
                    error = struct.pack('<iBB', 18456, 1, 14) + us_varchar(message) + b_varchar('sqlserver') + b_varchar('') + struct.pack('<i', 1)
                    self.request.sendall(packet(token(0xAA, error) + done(0x02)))
                    return
            else:
                self.request.sendall(packet(done(0x02)))


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument('--address', default='127.0.0.1')
    parser.add_argument('--port', type=int, default=1433)
    parser.add_argument('--login', action='append', default=[], help='user:password of a SQL Server login')
    options = parser.parse_args()
    server = Server((options.address, options.port), Session)
    server.accounts = {tuple(login.split(':', 1)) for login in options.login}
    server.serve_forever()


main()
